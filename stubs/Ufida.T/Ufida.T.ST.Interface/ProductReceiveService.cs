// Stand-in for the stock module's product receipt service (IProductReceive), which no part holds: the product receipts
// (ST_RDRecord of voucher type ST1002, and their lines) that a manufacture report generates (isAutoGenerateByMR = 1), one
// for its finished lines that need no inspection, each line the qualified quantity of its report line. A receipt is saved
// audited (189) unless product receipts wait for an audit (IVoucherTypeService.IsNeedAudit("ST1002")), then unaudited;
// and those of a manufacture order made from a sale delivery, one line for each of its lines.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.MP.DTO;

namespace Ufida.T.ST.Interface
{
    public class ProductReceiveService : IProductReceive
    {
        private static Ufida.T.EAP.Dal.DBSession Db
        {
            get { return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession(); }
        }

        /// <summary>The receipt of the report's finished lines: its code and 1 (generated); none where it has no such line.</summary>
        public Dictionary<string, int> AutoGenCreate(ManufactureReportDTO dto)
        {
            var result = new Dictionary<string, int>();
            List<ManufactureReportDetailDTO> lines = (dto.ManufactureReportDetails ?? new List<ManufactureReportDetailDTO>())
                .Where(l => l.IsFinishProcess && !l.IsNeedQualityInspection).ToList();
            object type = Db.findValue("select id from SM_VoucherType where code = 'ST1002' order by id limit 1");
            if (lines.Count == 0 || type == null)
            {
                return result;
            }
            long id = Ufida.T.EAP.Domains.VoucherStore.NewId();
            string code = "ST1002-" + id;
            Db.executeNonQuery("insert into ST_RDRecord (id, code, idvouchertype, voucherdate, rddirectionflag, isAutoGenerateByMR, voucherState)"
                + " values (@id, @code, @type, @date, 1, 1, @state)", new[]
                {
                    new System.Data.SqlClient.SqlParameter("@id", id), new System.Data.SqlClient.SqlParameter("@code", code),
                    new System.Data.SqlClient.SqlParameter("@type", Convert.ToInt64(type)), new System.Data.SqlClient.SqlParameter("@date", dto.VoucherDate),
                    new System.Data.SqlClient.SqlParameter("@state", Ufida.T.MP.Interface.ReportGeneratedVouchers.State("ST1002")),
                });
            Ufida.T.MP.Interface.ReportGeneratedVouchers.InsertLines("ST_RDRecord", "idRDRecordDTO", "basequantity", id, dto, lines, line => line.QualifiedQuantity);
            result[code] = 1;
            return result;
        }

        /// <summary>Takes away the receipts generated from the report as it was (oldDto), and generates the one of the
        /// report as it is now (dto; none where it is deleted).</summary>
        public Dictionary<string, int> AutoGenUpdate(ManufactureReportDTO oldDto, ManufactureReportDTO dto)
        {
            Ufida.T.MP.Interface.ReportGeneratedVouchers.Delete("ST_RDRecord", "idRDRecordDTO", (oldDto ?? dto).ID, "ST1002");
            return dto == null ? new Dictionary<string, int>() : AutoGenCreate(dto);
        }

        /// <summary>A receipt (ST1002, in) of each order's product lines, of the business type of the code given
        /// (ManufactureOrderGeneratedVouchers).</summary>
        public void GenerateProductRecFromManufactureForCyvaRia(IList<ManufactureOrderDTO> list, string p1, object p2)
        {
            ManufactureOrderGeneratedVouchers.Create(list, "ST1002", 1, p1, detail => new[] { detail });
        }

        public void BatchDeleteProductReceiveVoucher(IList<ManufactureOrderDTO> list)
        {
            ManufactureOrderGeneratedVouchers.Delete(list, "ST1002");
        }

        public List<string> GetProductReceiveDetailExistsBatchNums(List<string> queryNums)
        {
            throw new NotImplementedException();
        }
    }
}
