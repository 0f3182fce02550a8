// Stand-in for Ufida.T.UA.MP.MrpPra.MRP.MrpConvertFactory, which no part holds: written from its callers. The conversion
// of a kept sale order (SA03) or intend sale order (MP01) (VoucherStore) to an MRP voucher: a line for each source line
// asked for, with its inventory, quantity, unit, BOM (the source line's, else its inventory's default BOM: MPUaUtil) and
// source, the lines whose MRP counts MrpVoucherBp.UpdateUpstreamVoucherBack writes back.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.UA.MP.ManufactureOrder;
using EntityDTO = Ufida.T.EAP.Domains.DTO;
using MrpBp = Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherBpBase<Ufida.T.BAP.BusinessApplication.VoucherHelper.MrpVoucherBe, Ufida.T.MP.DTO.MRPDTO>;

namespace Ufida.T.UA.MP.MrpPra.MRP
{
    public class MrpConvertFactory
    {
        private readonly Type head;

        private MrpConvertFactory(Type head)
        {
            this.head = head;
        }

        /// <summary>The conversion from sale orders (SA03) or intend sale orders (MP01); other source types are refused.</summary>
        public static MrpConvertFactory GetInstance(VoucherTypeDTO sourceVoucherType)
        {
            string code = sourceVoucherType == null ? null : sourceVoucherType.Code;
            switch (code)
            {
                case "SA03":
                    return new MrpConvertFactory(typeof(Ufida.T.SA.DTO.SaleOrderDTO));
                case "MP01":
                    return new MrpConvertFactory(typeof(IntendSaleOrderDTO));
                default:
                    throw new NotSupportedException("An MRP voucher is made here from sale orders (SA03) and intend sale orders (MP01) only, not from vouchers of type " + code + ".");
            }
        }

        /// <summary>Adds to the MRP voucher a line for each source line of the IDs.</summary>
        public MRPDTO ConvertFromSourceVoucherDetailIds(MRPDTO previousDTO, VoucherTypeDTO sourceVoucherType, IList<object> sourceDetailIds, Dictionary<string, object> parameters)
        {
            return Convert(previousDTO, sourceVoucherType, SourceVoucherToManufactureOrder.DetailLines(head, sourceDetailIds));
        }

        /// <summary>A new MRP voucher (its BP's GetInstance) of all the source voucher's lines.</summary>
        public MRPDTO ConvertFromSourceVoucherId(VoucherTypeDTO sourceVoucherType, object sourceVoucherId, Dictionary<string, object> parameters)
        {
            IEnumerable<object[]> lines = SourceVoucherToManufactureOrder.VoucherLines(head, sourceVoucherId);
            // The MRP voucher's BP (005's MrpVoucherBp), found among the loaded types: stubs/ references no part.
            Type bp = Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().First(t => !t.IsAbstract && typeof(MrpBp).IsAssignableFrom(t));
            return Convert(((MrpBp)Activator.CreateInstance(bp)).GetInstance(null), sourceVoucherType, lines);
        }

        // Adds a line for each source line given (each with the vouchers that hold it, the head last).
        private MRPDTO Convert(MRPDTO mrp, VoucherTypeDTO sourceVoucherType, IEnumerable<object[]> rows)
        {
            if (mrp.MRPDetails == null)
            {
                mrp.MRPDetails = new List<MRPDetailDTO>();
            }
            foreach (object[] row in rows)
            {
                EntityDTO line = (EntityDTO)row[0];
                var inventory = SourceVoucherToManufactureOrder.LineInventory(line);
                var unit = line.GetFieldValue("Unit") as Ufida.T.AA.DTO.UnitDTO;
                var detail = new MRPDetailDTO
                {
                    Status = DTOStatus.New,
                    Inventory = inventory,
                    Idinventory = inventory != null ? inventory.ID : line.GetFieldValue("Idinventory"),
                    Quantity = line.GetFieldValue("Quantity") == null ? (decimal?)null : System.Convert.ToDecimal(line.GetFieldValue("Quantity"), System.Globalization.CultureInfo.InvariantCulture),
                    Unit = unit,
                    Idunit = unit != null ? unit.ID : line.GetFieldValue("Idunit"),
                    Bom = line.GetFieldValue("Bom") as Ufida.T.AA.DTO.BOMDTO,
                    Idbom = line.GetFieldValue("Idbom"),
                    IdsourceVoucherType = sourceVoucherType.ID,
                    SourceVoucherId = ((EntityDTO)row[row.Length - 1]).ID,
                    SourceVoucherDetailId = line.ID,
                };
                if (detail.Bom == null && string.IsNullOrEmpty(System.Convert.ToString(detail.Idbom)))
                {
                    detail.Bom = MPUaUtil.GetBomByInventoryAndMustInputFreeitem(new ManufactureOrderDetailDTO { Inventory = inventory, Idinventory = detail.Idinventory });
                    detail.Idbom = detail.Bom == null ? null : detail.Bom.ID;
                }
                mrp.MRPDetails.Add(detail);
            }
            return mrp;
        }
    }
}
