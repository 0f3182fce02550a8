// Stand-in for the quality module's product arrival inspection service (IQualityProductArrival), which no part holds:
// the arrival inspections (QM_QualityArrival of voucher type QM10, and their lines) that a manufacture report generates
// (isAutoGenerateByMR = 1), one for its finished lines that need inspection, each line the quantity to inspect: its
// qualified quantity, and its unqualified unless the QM option ProductArrivalQuantityControlMode is 01. Saved audited
// (189) unless QM10 waits for an audit (IVoucherTypeService.IsNeedAudit), then unaudited, as product receipts are.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.Interface
{
    public class QualityProductArrivalService : IQualityProductArrival
    {
        private static Ufida.T.EAP.Dal.DBSession Db
        {
            get { return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession(); }
        }

        /// <summary>The arrival inspection of the report's finished lines that need inspection: its code and 1 (generated);
        /// none where it has no such line.</summary>
        public Dictionary<string, int> AutoGenCreate(ManufactureReportDTO dto)
        {
            var result = new Dictionary<string, int>();
            List<ManufactureReportDetailDTO> lines = (dto.ManufactureReportDetails ?? new List<ManufactureReportDetailDTO>())
                .Where(l => l.IsFinishProcess && l.IsNeedQualityInspection).ToList();
            object type = Db.findValue("select id from SM_VoucherType where code = 'QM10' order by id limit 1");
            if (lines.Count == 0 || type == null)
            {
                return result;
            }
            bool qualifiedOnly = Ufida.T.SCM.Base.SCMOption.GetProductArrivalQuantityControlMode() == "01";
            long id = Ufida.T.EAP.Domains.VoucherStore.NewId();
            string code = "QM10-" + id;
            Db.executeNonQuery("insert into QM_QualityArrival (id, code, idvouchertype, voucherdate, isAutoGenerateByMR, voucherState)"
                + " values (@id, @code, @type, @date, 1, @state)", new[]
                {
                    new SqlParameter("@id", id), new SqlParameter("@code", code), new SqlParameter("@type", Convert.ToInt64(type)),
                    new SqlParameter("@date", dto.VoucherDate), new SqlParameter("@state", ReportGeneratedVouchers.State("QM10")),
                });
            ReportGeneratedVouchers.InsertLines("QM_QualityArrival", "idQualityArrivalDTO", "quantity", id, dto, lines,
                line => line.QualifiedQuantity.GetValueOrDefault() + (qualifiedOnly ? 0 : line.UnQualifiedQuantity.GetValueOrDefault()));
            result[code] = 1;
            return result;
        }

        /// <summary>Takes away the arrival inspections generated from the report as it was (oldDto), and generates the one
        /// of the report as it is now (dto; none where it is deleted).</summary>
        public Dictionary<string, int> AutoGenUpdate(ManufactureReportDTO oldDto, ManufactureReportDTO dto)
        {
            ReportGeneratedVouchers.Delete("QM_QualityArrival", "idQualityArrivalDTO", (oldDto ?? dto).ID, "QM10");
            return dto == null ? new Dictionary<string, int>() : AutoGenCreate(dto);
        }
    }
}
