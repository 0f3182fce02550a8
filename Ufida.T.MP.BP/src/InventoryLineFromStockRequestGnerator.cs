/*
 * Builds inventory lines for an MRP or PRA run by putting the voucher ID into a request, plus a
 * voucher type code and user for those two voucher types, and passing it to the BOM-tree generator
 * in the Algorithm namespace. The voucher and option it reads come from the base constructor.
 */
using System;
using System.Data.SqlClient;
using Ufida.T.EAP.DataStruct;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;
using Ufida.T.Process.Base;
using Ufida.T.Process.Base.domain.MRP.Algorithm;
using Ufida.T.BAP.Base;


namespace Ufida.T.MP.BP
{
    internal class InventoryLineFromStockRequestGnerator : AbstractInventoryLineGenerator
    {
        public InventoryLineFromStockRequestGnerator(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option) : base(mrpPraVoucher, option) 
        {
        
        }

        /// <summary>
        /// A new generator and request are built on each call, so no parameters carry over between
        /// calls.
        /// </summary>
        public override void GenerateInventoryLines()
        {
            Process.Base.domain.MRP.Algorithm.InventoryLineFromBomTreeGnerator inventoryLineFromBomTreeGnerator = new Process.Base.domain.MRP.Algorithm.InventoryLineFromBomTreeGnerator();
            Request request = new Request();
            // The voucher ID is set for every voucher type.
            request.Param["idVoucherDTO"] = mrpPraVoucher.ID;
            // MRP and PRA vouchers differ in voucher type code and user. For any other voucher
            // type, neither parameter is set.
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                request.Param["voucherTypeCode"] = "MRP05";
                request.Param["idUser"] = option.IdUser;
            }
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                request.Param["voucherTypeCode"] = "MP2810";
                // The PRA user comes from MPComm, not from option.IdUser.
                request.Param["idUser"] = MPComm.getPRAUser();
            }
                 
            inventoryLineFromBomTreeGnerator.Execute(request);
        }
    }
}
