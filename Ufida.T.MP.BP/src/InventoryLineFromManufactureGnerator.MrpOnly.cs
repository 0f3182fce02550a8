/*
 * Builds inventory lines from manufacturing data, for MRP vouchers only. It passes the voucher id,
 * option user and a fixed voucher type code to the process-layer InventoryLineFromManufacture
 * algorithm. For any other voucher type, GenerateInventoryLines does nothing.
 */
using System;
using Ufida.T.AA.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.PW.DTO;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Interface;
using Ufida.T.Process.Base.domain.MRP.Algorithm;

namespace Ufida.T.MP.BP
{
    public class InventoryLineFromManufactureGnerator : AbstractInventoryLineGenerator
    {
        public InventoryLineFromManufactureGnerator(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
            : base(mrpPraVoucher, option)
        {

        }
        public override void GenerateInventoryLines()
        {
            //MRP生成补货建议
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                InventoryLineFromManufacture algorightm = new Process.Base.domain.MRP.Algorithm.InventoryLineFromManufacture();
                Ufida.T.Process.Base.Request req = new Process.Base.Request();
                // Request keys come from TimeAqKeys here, whereas the BOM tree generator uses
                // string literals.
                req.Param[TimeAqKeys.idVoucherDTO] = mrpPraVoucher.ID;
                req.Param[TimeAqKeys.idUser] = option.IdUser;
                req.Param[TimeAqKeys.voucherTypeCode] = "MRP05";
                algorightm.Execute(req);
            }
        }
    }
}
