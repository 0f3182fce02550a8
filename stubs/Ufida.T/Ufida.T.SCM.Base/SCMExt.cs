// Stand-in for Ufida.T.SCM.Base.SCMExt, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SCM.Base
{
    public class SCMExt
    {
        public static string ToStr(object refreshSrc)
        {
            throw new NotImplementedException();
        }

        public static dynamic ValueOf(DataRow p0, string p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The voucher's field as T; T's default where it holds none.</summary>
        public static T GetFieldValue<T>(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string p1)
        {
            return saleOrderDTO.GetFieldValue<T>(p1);
        }

        public static bool IsNullOrEmpty(object code)
        {
            throw new NotImplementedException();
        }

        public static dynamic ToInt(object p0, int p1)
        {
            throw new NotImplementedException();
        }

        public static dynamic ToStr(object p0, string empty)
        {
            throw new NotImplementedException();
        }

        public static DateTime ToDate(object startTime, DateTime minValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>The value, or the default where it is null.</summary>
        public static decimal ToDecimal(decimal? substituteQuantity, decimal p1)
        {
            return substituteQuantity ?? p1;
        }

        /// <summary>The voucher's field as T; T's default where it holds none.</summary>
        public static T GetFieldValue<T>(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, string p1)
        {
            return saleDeliveryDTO.GetFieldValue<T>(p1);
        }
    }
}
