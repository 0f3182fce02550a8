// Stand-in for the shop-floor module's process transfer service (IProcessTransfer), which no part holds: the process
// transfers (SW_ProcessTransfer and their lines) that a manufacture report generates (IsAutoGenerateByMR = 1), one for
// its lines that transfer on by themselves (IsAutoTransfer) and need no process inspection or passed their first-article
// one, each line its qualified quantity. Saved audited (189) unless MR20 waits for an audit, then unaudited.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Ufida.T.MP.DTO;

namespace Ufida.T.SW.Interface
{
    public class ProcessTransferService : IProcessTransfer
    {
        private static Ufida.T.EAP.Dal.DBSession Db
        {
            get { return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession(); }
        }

        /// <summary>The transfer of the report's lines that transfer on: its code and 1 (generated); none where it has none.</summary>
        public Dictionary<string, int> AutoCreate(ManufactureReportDTO dto)
        {
            var result = new Dictionary<string, int>();
            string qualified = Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState.Qualified.Code;
            List<ManufactureReportDetailDTO> lines = (dto.ManufactureReportDetails ?? new List<ManufactureReportDetailDTO>())
                .Where(l => l.IsAutoTransfer && (!l.IsProcessNeedQualityInspection || (l.IsFirstQualityInspection && l.FirstQualityInspectionState != null && l.FirstQualityInspectionState.Code == qualified))).ToList();
            if (lines.Count == 0)
            {
                return result;
            }
            long id = Ufida.T.EAP.Domains.VoucherStore.NewId();
            string code = "MR20-" + id;
            bool audit = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>().IsNeedAudit("MR20");
            Db.executeNonQuery("insert into SW_ProcessTransfer (id, code, voucherdate, IsAutoGenerateByMR, VoucherState) values (@id, @code, @date, 1, @state)", new[]
            {
                new SqlParameter("@id", id), new SqlParameter("@code", code), new SqlParameter("@date", dto.VoucherDate), new SqlParameter("@state", audit ? 181 : 189),
            });
            foreach (ManufactureReportDetailDTO line in lines)
            {
                Db.executeNonQuery("insert into SW_ProcessTransfer_b (id, idProcessTransferDTO, ManufactureReportId, manufactureReportDetailId, idinventory, quantity)"
                    + " values (@id, @head, @report, @line, @inventory, @quantity)", new[]
                    {
                        new SqlParameter("@id", (long)Ufida.T.EAP.Domains.VoucherStore.NewId()), new SqlParameter("@head", id),
                        new SqlParameter("@report", Convert.ToInt64((object)dto.ID)), new SqlParameter("@line", Convert.ToInt64((object)line.ID)),
                        new SqlParameter("@inventory", line.Inventory == null || line.Inventory.ID == null ? (object)DBNull.Value : Convert.ToInt64((object)line.Inventory.ID)),
                        new SqlParameter("@quantity", (object)line.QualifiedQuantity ?? DBNull.Value),
                    });
            }
            result[code] = 1;
            return result;
        }

        /// <summary>Takes away the transfers generated from the report as it was (oldDto), and generates the one of the
        /// report as it is now (dto; none where it is deleted).</summary>
        public Dictionary<string, int> AutoUpdate(ManufactureReportDTO dto, ManufactureReportDTO oldDto)
        {
            object report = (oldDto ?? dto).ID;
            Db.executeNonQuery("delete from SW_ProcessTransfer_b where idProcessTransferDTO in (select id from SW_ProcessTransfer where IsAutoGenerateByMR = 1) and ManufactureReportId = @report;"
                + " delete from SW_ProcessTransfer h where IsAutoGenerateByMR = 1 and not exists (select 1 from SW_ProcessTransfer_b d where d.idProcessTransferDTO = h.id)",
                new[] { new SqlParameter("@report", Convert.ToInt64(report)) });
            return dto == null ? new Dictionary<string, int>() : AutoCreate(dto);
        }
    }
}
