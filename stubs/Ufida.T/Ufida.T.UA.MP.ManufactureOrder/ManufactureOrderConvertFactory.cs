// Stand-in for Ufida.T.UA.MP.ManufactureOrder.ManufactureOrderConvertFactory, which no part holds: the conversion to a
// manufacture order from a source voucher type whose vouchers are kept here (SourceVoucherToManufactureOrder).
using System;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class ManufactureOrderConvertFactory
    {
        /// <summary>The conversion from sale orders (SA03), intend sale orders (MP01) or sale deliveries (SA04); other
        /// source types, whose vouchers aren't kept here, are refused.</summary>
        public static Ufida.T.ST.Interface.ITransferToManufactureOrder GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType)
        {
            string code = sourceVoucherType == null ? null : sourceVoucherType.Code;
            switch (code)
            {
                case "SA03":
                    return new SourceVoucherToManufactureOrder(typeof(Ufida.T.SA.DTO.SaleOrderDTO), "ManufactureQuantity");
                case "MP01":
                    return new SourceVoucherToManufactureOrder(typeof(Ufida.T.MP.DTO.IntendSaleOrderDTO), "TotalManufactureQuantity");
                case "SA04":
                    return new SourceVoucherToManufactureOrder(typeof(Ufida.T.SA.DTO.SaleDeliveryDTO), null);
                default:
                    throw new NotSupportedException("A manufacture order is made here from sale orders (SA03), intend sale orders (MP01) and sale deliveries (SA04) only, not from vouchers of type " + code + ".");
            }
        }
    }
}
