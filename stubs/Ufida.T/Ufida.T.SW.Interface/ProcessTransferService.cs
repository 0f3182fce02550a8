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
            Db.executeNonQuery("insert into SW_ProcessTransfer (id, code, voucherdate, IsAutoGenerateByMR, VoucherState) values (@id, @code, @date, 1, @state)", new[]
            {
                new SqlParameter("@id", id), new SqlParameter("@code", code), new SqlParameter("@date", dto.VoucherDate), new SqlParameter("@state", Ufida.T.MP.Interface.ReportGeneratedVouchers.State("MR20")),
            });
            Ufida.T.MP.Interface.ReportGeneratedVouchers.InsertLines("SW_ProcessTransfer", "idProcessTransferDTO", "quantity", id, dto, lines, line => line.QualifiedQuantity);
            result[code] = 1;
            return result;
        }

        /// <summary>Takes away the transfers generated from the report as it was (oldDto), and generates the one of the
        /// report as it is now (dto; none where it is deleted).</summary>
        public Dictionary<string, int> AutoUpdate(ManufactureReportDTO dto, ManufactureReportDTO oldDto)
        {
            Ufida.T.MP.Interface.ReportGeneratedVouchers.Delete("SW_ProcessTransfer", "idProcessTransferDTO", (oldDto ?? dto).ID, null);
            return dto == null ? new Dictionary<string, int>() : AutoCreate(dto);
        }
    }
}
