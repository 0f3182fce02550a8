// Stand-in for the conversion of a kept source voucher (sale order, intend sale order, sale delivery: VoucherStore) to a
// manufacture order (ITransferToManufactureOrder, which ManufactureOrderConvertFactory hands out), which no part holds:
// one manufacture order line for each source line asked for, of what the line has left to manufacture, with its BOM (the
// source line's, else its inventory's default BOM) and the materials that the order service applies from it.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using EntityDTO = Ufida.T.EAP.Domains.DTO;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class SourceVoucherToManufactureOrder : Ufida.T.ST.Interface.ITransferToManufactureOrder
    {
        private readonly Type head;

        // The line's field of the quantity already put to manufacture, or null where the source keeps none.
        private readonly string manufactured;

        public SourceVoucherToManufactureOrder(Type head, string manufactured)
        {
            this.head = head;
            this.manufactured = manufactured;
        }

        /// <summary>A new manufacture order (the service's GetInstance) of all the source voucher's lines.</summary>
        public ManufactureOrderDTO ConvertFromSourceVoucherId(VoucherTypeDTO sourceVoucherType, object sourceVoucherId, Dictionary<string, object> parameters)
        {
            IEnumerable<object[]> lines = VoucherLines(head, sourceVoucherId);
            ManufactureOrderDTO order = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.MP.Interface.IManufactureOrder>().GetInstance(null);
            return Convert(order, sourceVoucherType, lines, parameters);
        }

        /// <summary>Adds to the order a line for each source line of the IDs that has a quantity left to manufacture (its
        /// quantity less what was put to manufacture), with its inventory, unit, BOM and source; the business type of the
        /// parameter BusiTypeCode where it is given and kept.</summary>
        public ManufactureOrderDTO ConvertFromSourceVoucherDetailIds(ManufactureOrderDTO manufactureOrderDTO, VoucherTypeDTO sourceVoucherType, IList<object> detailIds, Dictionary<string, object> relationDictionary)
        {
            return Convert(manufactureOrderDTO, sourceVoucherType, DetailLines(head, detailIds), relationDictionary);
        }

        // The same, of the source lines given (each with the vouchers that hold it, the head last).
        private ManufactureOrderDTO Convert(ManufactureOrderDTO manufactureOrderDTO, VoucherTypeDTO sourceVoucherType, IEnumerable<object[]> rows, Dictionary<string, object> relationDictionary)
        {
            if (manufactureOrderDTO.ManufactureOrderDetails == null)
            {
                manufactureOrderDTO.ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>();
            }
            var made = new List<ManufactureOrderDetailDTO>();
            foreach (object[] row in rows)
            {
                EntityDTO line = (EntityDTO)row[0];
                EntityDTO voucher = (EntityDTO)row[row.Length - 1];
                decimal left = Number(line.GetFieldValue("Quantity")) - (manufactured == null ? 0m : Number(line.GetFieldValue(manufactured)));
                if (left <= 0)
                {
                    continue;
                }
                var inventory = LineInventory(line);
                object unit = line.GetFieldValue("Unit");
                object delivery = line.GetFieldValue("DeliveryDate");
                object start = manufactureOrderDTO.PreStartDate, finish = manufactureOrderDTO.PreFinishDate;
                var detail = new ManufactureOrderDetailDTO
                {
                    Status = DTOStatus.New,
                    Code = System.Convert.ToString(manufactureOrderDTO.ManufactureOrderDetails.Count),
                    Inventory = inventory,
                    Idinventory = inventory != null ? inventory.ID : line.GetFieldValue("Idinventory"),
                    Quantity = left,
                    Unit = unit,
                    Idunit = unit is EntityDTO ? ((EntityDTO)unit).ID : line.GetFieldValue("Idunit"),
                    Bom = line.GetFieldValue("Bom") as Ufida.T.AA.DTO.BOMDTO,
                    Idbom = line.GetFieldValue("Idbom"),
                    PreStartDate = start is DateTime ? (DateTime)start : DateTime.Today,
                    PreFinishDate = delivery is DateTime ? (DateTime)delivery : finish is DateTime ? (DateTime)finish : DateTime.Today,
                    SourceVoucherType = sourceVoucherType,
                    IdsourceVoucherType = sourceVoucherType.ID,
                    SourceVoucherId = voucher.ID,
                    SourceVoucherDetailId = line.ID,
                    SourceVoucherCode = System.Convert.ToString(voucher.Code),
                    SaleOrderCode = head == typeof(Ufida.T.SA.DTO.SaleOrderDTO) ? System.Convert.ToString(voucher.Code) : System.Convert.ToString(line.GetFieldValue("SaleOrderCode")),
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO>(),
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                };
                if (head == typeof(Ufida.T.SA.DTO.SaleDeliveryDTO))
                {
                    detail.SaleDeliveryId = voucher.ID;
                    detail.SaleDeliveryDetailId = line.ID;
                }
                if (detail.Bom == null)
                {
                    detail.Bom = Ufida.T.UA.MP.MPUaUtil.GetBomByInventoryAndMustInputFreeitem(detail);
                    detail.Idbom = detail.Bom == null ? null : detail.Bom.ID;
                }
                detail.BomExpandType = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().GetEnumItembyCode("MPBOMDecompositionTypeEnumType", "00");
                manufactureOrderDTO.ManufactureOrderDetails.Add(detail);
                made.Add(detail);
            }
            Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.MP.Interface.IManufactureOrder>().GetMaterialByProductApplyBom(made);
            object code;
            Ufida.T.AA.DTO.BusiTypeDTO busiType = relationDictionary != null && relationDictionary.TryGetValue("BusiTypeCode", out code)
                ? Ufida.T.SCM.Base.SCMAA.GetBusiTypeByCode(System.Convert.ToString(code)) : null;
            if (busiType != null)
            {
                manufactureOrderDTO.BusiType = busiType;
                manufactureOrderDTO.IdBusiType = busiType.ID;
            }
            return manufactureOrderDTO;
        }

        /// <summary>Lines given as DTOs (a product data table) aren't a kept voucher's: refused.</summary>
        public IList<ManufactureOrderDTO> ConvertFromSourceDetailDTOList(IList<EntityDTO> sourceVoucherDetailDTOs, Dictionary<string, object> parameters)
        {
            throw new NotSupportedException("A manufacture order is made here from a kept voucher's lines, not from given lines.");
        }

        /// <summary>The lines of the kept voucher of the head type and ID (each with the vouchers that hold it, the head last),
        /// which the MRP conversion (MrpConvertFactory) reads too; a voucher that isn't kept is refused.</summary>
        internal static IEnumerable<object[]> VoucherLines(Type head, object sourceVoucherId)
        {
            EntityDTO voucher = VoucherStore.Find(head, sourceVoucherId) as EntityDTO;
            if (voucher == null)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("BAP_ConcurrencyException");
            }
            return VoucherStore.Rows(VoucherStore.LineType(head)).Where(r => Same(r[r.Length - 1], voucher.ID));
        }

        /// <summary>The kept lines of the head type of the IDs, the same way.</summary>
        internal static IEnumerable<object[]> DetailLines(Type head, IList<object> detailIds)
        {
            return VoucherStore.Rows(VoucherStore.LineType(head)).Where(r => detailIds.Any(id => Same(((EntityDTO)r[0]).ID, id)));
        }

        /// <summary>The source line's inventory, else the one that its Idinventory names (an intend sale order line keeps it there).</summary>
        internal static Ufida.T.AA.DTO.InventoryDTO LineInventory(EntityDTO line)
        {
            return line.GetFieldValue("Inventory") as Ufida.T.AA.DTO.InventoryDTO
                ?? (Ufida.T.AA.DTO.InventoryDTO)Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IInventoryService>().FindById(line.GetFieldValue("Idinventory"));
        }

        private static bool Same(object a, object b)
        {
            return a is EntityDTO ? Same(((EntityDTO)a).ID, b) : System.Convert.ToString(a) == System.Convert.ToString(b);
        }

        private static decimal Number(object value)
        {
            return value == null ? 0m : System.Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
