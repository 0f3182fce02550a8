// Stand-in for Ufida.T.SCM.Base.SCMOption, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMOption
    {
        public static bool IsSerialNumberInvUniqueness { get; set; }
        public static bool IsQMEnable { get; set; }
        public static bool QTDimensionWorkMan { get; set; }
        public static bool QTDimensionEquipment { get; set; }
        public static bool IsSerialNumberManage { get; set; }
        public static string CalculateTypeOfDrawMaterial { get; set; }

        public static bool? Manufacture()
        {
            throw new NotImplementedException();
        }

        public static bool? OutSource()
        {
            throw new NotImplementedException();
        }

        public static string GetAccValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static bool GetBoolAccValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static bool QT()
        {
            throw new NotImplementedException();
        }

        public static string GetHPPriceControlOccasionOutSource()
        {
            throw new NotImplementedException();
        }

        public static string GetNoProductArrivalQIStockInQuantityControlMode()
        {
            throw new NotImplementedException();
        }

        public static string GetProductArrivalQuantityControlMode()
        {
            throw new NotImplementedException();
        }

        public static bool ManufactureReportDetailIsCheckAmountLaborPrice()
        {
            throw new NotImplementedException();
        }

        public static dynamic GetAccInformationDTO(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static bool IsControlClosingQuantityNegativeToZero()
        {
            throw new NotImplementedException();
        }

        public static bool HaveUsedPhantom()
        {
            throw new NotImplementedException();
        }
    }
}
