// Stand-in for Ufida.T.BAP.Base.BusinessVoucherTypeEnum, which no part holds: the voucher types of each module, by
// the names their callers use (MP01's ID is its row's in SM_VoucherType, as AAInforHelper.GetVoucherTypeExt reads it).
using System;
using Ufida.T.SM.VoucherSetting.DTO;

namespace Ufida.T.BAP.Base
{
    public class BusinessVoucherTypeEnum
    {
        /// <summary>The manufacturing module's voucher types.</summary>
        public class MPVoucherTypes
        {
            public VoucherTypeDTO MRPVoucherDTO { get; } = new VoucherTypeDTO { ID = 51, Code = "MRP05", Name = "MRP" };
            public VoucherTypeDTO PRAVoucherDTO { get; } = new VoucherTypeDTO { ID = 52, Code = "MP2810", Name = "PRA" };
            public VoucherTypeDTO IntendSaleOrderDTO { get; } = new VoucherTypeDTO { ID = 2001, Code = "MP01", Name = "IntendSaleOrder" };
            public VoucherTypeDTO ManufactureOrderDTO { get; } = new VoucherTypeDTO { ID = 54, Code = "MP02", Name = "ManufactureOrder" };
            public VoucherTypeDTO MRPVoucherSuggestionMPDTO { get; } = new VoucherTypeDTO { ID = 55, Code = "MP06", Name = "MRPSuggestionMP" };
            public VoucherTypeDTO MRPVoucherSuggestionOMDTO { get; } = new VoucherTypeDTO { ID = 56, Code = "OM06", Name = "MRPSuggestionOM" };
        }

        /// <summary>The shop-floor module's voucher types.</summary>
        public class SWVoucherTypes
        {
            public VoucherTypeDTO ProcessDispatchDTO { get; } = new VoucherTypeDTO { ID = 57, Name = "ProcessDispatch" };
        }

        public static dynamic MP { get; set; } = new MPVoucherTypes();
        public static dynamic SW { get; set; } = new SWVoucherTypes();

        public static dynamic ST { get; set; }
    }
}
