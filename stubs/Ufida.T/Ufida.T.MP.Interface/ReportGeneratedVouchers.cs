// Helper of the stand-ins that a manufacture report hands its lines to (ProductReceiveService, QualityProductArrivalService,
// ProcessTransferService): the lines of the voucher that each generates (the report line's inventory and a quantity), and
// the removal of those generated from a report, heads left without lines with them.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.Interface
{
    public static class ReportGeneratedVouchers
    {
        private static Ufida.T.EAP.Dal.DBSession Db
        {
            get { return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession(); }
        }

        /// <summary>The state that a generated voucher of the type is saved in: audited (189) unless the type waits for an audit
        /// (IVoucherTypeService.IsNeedAudit), then unaudited (181).</summary>
        public static int State(string voucherTypeCode)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>().IsNeedAudit(voucherTypeCode) ? 181 : 189;
        }

        /// <summary>Writes a line of the voucher head (table + "_b", keyed to it by headKey) for each report line: its report,
        /// report line, inventory and the quantity given for it (in quantityColumn).</summary>
        public static void InsertLines(string table, string headKey, string quantityColumn, long head, ManufactureReportDTO dto,
            IEnumerable<ManufactureReportDetailDTO> lines, Func<ManufactureReportDetailDTO, object> quantity)
        {
            foreach (ManufactureReportDetailDTO line in lines)
            {
                Db.executeNonQuery("insert into " + table + "_b (id, " + headKey + ", ManufactureReportId, manufactureReportDetailId, idinventory, " + quantityColumn + ")"
                    + " values (@id, @head, @report, @line, @inventory, @quantity)", new[]
                    {
                        new SqlParameter("@id", (long)Ufida.T.EAP.Domains.VoucherStore.NewId()), new SqlParameter("@head", head),
                        new SqlParameter("@report", Convert.ToInt64((object)dto.ID)), new SqlParameter("@line", Convert.ToInt64((object)line.ID)),
                        new SqlParameter("@inventory", line.Inventory == null || line.Inventory.ID == null ? (object)DBNull.Value : Convert.ToInt64((object)line.Inventory.ID)),
                        new SqlParameter("@quantity", quantity(line) ?? DBNull.Value),
                    });
            }
        }

        /// <summary>Takes away the lines generated from the report (isAutoGenerateByMR = 1), and the generated heads (of the
        /// voucher type, where one is given) that are left without lines.</summary>
        public static void Delete(string table, string headKey, object report, string voucherTypeCode)
        {
            Db.executeNonQuery("delete from " + table + "_b where " + headKey + " in (select id from " + table + " where isAutoGenerateByMR = 1) and ManufactureReportId = @report;"
                + " delete from " + table + " h where isAutoGenerateByMR = 1 and not exists (select 1 from " + table + "_b d where d." + headKey + " = h.id)"
                + (voucherTypeCode == null ? "" : " and h.idvouchertype in (select id from SM_VoucherType where code = @type)"),
                voucherTypeCode == null ? new[] { new SqlParameter("@report", Convert.ToInt64(report)) }
                    : new[] { new SqlParameter("@report", Convert.ToInt64(report)), new SqlParameter("@type", voucherTypeCode) });
        }
    }
}
