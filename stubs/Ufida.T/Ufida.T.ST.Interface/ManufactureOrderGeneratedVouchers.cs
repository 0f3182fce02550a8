// Helper of the stand-ins that a manufacture order made from a sale delivery hands its lines to (MaterialDispatchService,
// ProductReceiveService): the stock voucher (ST_RDRecord of the voucher type, in or out) that each generates for each
// order, a line for each order line given (its inventory and quantity, keyed to the order and the line), and the removal
// of those generated from an order.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ufida.T.MP.DTO;
using EntityDTO = Ufida.T.EAP.Domains.DTO;

namespace Ufida.T.ST.Interface
{
    public static class ManufactureOrderGeneratedVouchers
    {
        private static Ufida.T.EAP.Dal.DBSession Db
        {
            get { return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession(); }
        }

        /// <summary>Saves, for each order that has lines to give (lines: not deleted), a voucher of the type (SM_VoucherType)
        /// and business type (its code, AA_BusiType, where kept), dated as the order, in the state that the type's audit gives.</summary>
        public static void Create(IList<ManufactureOrderDTO> orders, string voucherTypeCode, int direction, string busiTypeCode,
            Func<ManufactureOrderDetailDTO, IEnumerable<EntityDTO>> lines)
        {
            object type = Db.findTable("select id from SM_VoucherType where code = @code order by id limit 1", new Dictionary<string, object> { { "@code", voucherTypeCode } })["id"];
            Ufida.T.AA.DTO.BusiTypeDTO busiType = Ufida.T.SCM.Base.SCMAA.GetBusiTypeByCode(busiTypeCode);
            foreach (ManufactureOrderDTO order in orders)
            {
                var given = new List<EntityDTO>();
                foreach (ManufactureOrderDetailDTO detail in order.ManufactureOrderDetails)
                {
                    given.AddRange(System.Linq.Enumerable.Where(lines(detail) ?? new EntityDTO[0], l => !Equals(l.GetFieldValue("Status"), Ufida.T.EAP.Domains.DTOStatus.Deleted)));
                }
                if (given.Count == 0 || type == null)
                {
                    continue;
                }
                long id = Ufida.T.EAP.Domains.VoucherStore.NewId();
                Db.executeNonQuery("insert into ST_RDRecord (id, code, idvouchertype, voucherdate, rddirectionflag, idbusitype, voucherState)"
                    + " values (@id, @code, @type, @date, @direction, @busitype, @state)", new[]
                    {
                        new SqlParameter("@id", id), new SqlParameter("@code", voucherTypeCode + "-" + id), new SqlParameter("@type", Convert.ToInt64(type)),
                        new SqlParameter("@date", order.VoucherDate), new SqlParameter("@direction", direction),
                        new SqlParameter("@busitype", busiType == null ? (object)DBNull.Value : Convert.ToInt64((object)busiType.ID)),
                        new SqlParameter("@state", Ufida.T.MP.Interface.ReportGeneratedVouchers.State(voucherTypeCode)),
                    });
                foreach (EntityDTO line in given)
                {
                    object inventory = line.GetFieldValue("Idinventory") ?? (line.GetFieldValue("Inventory") as EntityDTO ?? new EntityDTO()).ID;
                    Db.executeNonQuery("insert into ST_RDRecord_b (id, idRDRecordDTO, sourcevoucherid, sourcevoucherdetailid, idinventory, basequantity)"
                        + " values (@id, @head, @order, @line, @inventory, @quantity)", new[]
                        {
                            new SqlParameter("@id", (long)Ufida.T.EAP.Domains.VoucherStore.NewId()), new SqlParameter("@head", id),
                            new SqlParameter("@order", Convert.ToInt64(order.ID)), new SqlParameter("@line", Convert.ToInt64(line.GetFieldValue("ID"))),
                            new SqlParameter("@inventory", inventory == null ? (object)DBNull.Value : Convert.ToInt64(inventory)),
                            new SqlParameter("@quantity", line.GetFieldValue("Quantity") ?? DBNull.Value),
                        });
                }
            }
        }

        /// <summary>Takes away the vouchers of the type generated from the orders, with their lines.</summary>
        public static void Delete(IList<ManufactureOrderDTO> orders, string voucherTypeCode)
        {
            foreach (ManufactureOrderDTO order in orders)
            {
                Db.executeNonQuery("delete from ST_RDRecord where id in (select idRDRecordDTO from ST_RDRecord_b where sourcevoucherid = @order)"
                    + " and idvouchertype in (select id from SM_VoucherType where code = @type);"
                    + " delete from ST_RDRecord_b d where sourcevoucherid = @order and not exists (select 1 from ST_RDRecord h where h.id = d.idRDRecordDTO)",
                    new[] { new SqlParameter("@order", Convert.ToInt64(order.ID)), new SqlParameter("@type", voucherTypeCode) });
            }
        }
    }
}
