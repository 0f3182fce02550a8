// Stand-in for the stock module's product receipt service (IProductReceive), which no part holds: the product receipts
// (ST_RDRecord of voucher type ST1002, and their lines) that a manufacture report generates (isAutoGenerateByMR = 1), one
// for its finished lines that need no inspection, each line the qualified quantity of its report line. A receipt is saved
// audited (189) unless product receipts wait for an audit (IVoucherTypeService.IsNeedAudit("ST1002")), then unaudited.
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
            bool audit = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>().IsNeedAudit("ST1002");
            Db.executeNonQuery("insert into ST_RDRecord (id, code, idvouchertype, voucherdate, rddirectionflag, isAutoGenerateByMR, voucherState)"
                + " values (@id, @code, @type, @date, 1, 1, @state)", new[]
                {
                    new System.Data.SqlClient.SqlParameter("@id", id), new System.Data.SqlClient.SqlParameter("@code", code),
                    new System.Data.SqlClient.SqlParameter("@type", Convert.ToInt64(type)), new System.Data.SqlClient.SqlParameter("@date", dto.VoucherDate),
                    new System.Data.SqlClient.SqlParameter("@state", audit ? 181 : 189),
                });
            foreach (ManufactureReportDetailDTO line in lines)
            {
                Db.executeNonQuery("insert into ST_RDRecord_b (id, idRDRecordDTO, ManufactureReportId, manufactureReportDetailId, idinventory, basequantity)"
                    + " values (@id, @head, @report, @line, @inventory, @quantity)", new[]
                    {
                        new System.Data.SqlClient.SqlParameter("@id", (long)Ufida.T.EAP.Domains.VoucherStore.NewId()), new System.Data.SqlClient.SqlParameter("@head", id),
                        new System.Data.SqlClient.SqlParameter("@report", Convert.ToInt64((object)dto.ID)), new System.Data.SqlClient.SqlParameter("@line", Convert.ToInt64((object)line.ID)),
                        new System.Data.SqlClient.SqlParameter("@inventory", line.Inventory == null || line.Inventory.ID == null ? (object)DBNull.Value : Convert.ToInt64((object)line.Inventory.ID)),
                        new System.Data.SqlClient.SqlParameter("@quantity", (object)line.QualifiedQuantity ?? DBNull.Value),
                    });
            }
            result[code] = 1;
            return result;
        }

        /// <summary>Takes away the receipts generated from the report as it was (oldDto), and generates the one of the
        /// report as it is now (dto; none where it is deleted).</summary>
        public Dictionary<string, int> AutoGenUpdate(ManufactureReportDTO oldDto, ManufactureReportDTO dto)
        {
            object report = (oldDto ?? dto).ID;
            Db.executeNonQuery("delete from ST_RDRecord_b where idRDRecordDTO in (select id from ST_RDRecord where isAutoGenerateByMR = 1) and ManufactureReportId = @report;"
                + " delete from ST_RDRecord h where isAutoGenerateByMR = 1 and not exists (select 1 from ST_RDRecord_b d where d.idRDRecordDTO = h.id)"
                + " and h.idvouchertype in (select id from SM_VoucherType where code = 'ST1002')",
                new[] { new System.Data.SqlClient.SqlParameter("@report", Convert.ToInt64(report)) });
            return dto == null ? new Dictionary<string, int>() : AutoGenCreate(dto);
        }

        public void GenerateProductRecFromManufactureForCyvaRia(IList<ManufactureOrderDTO> list, string p1, object p2)
        {
            throw new NotImplementedException();
        }

        public void BatchDeleteProductReceiveVoucher(IList<ManufactureOrderDTO> list)
        {
            throw new NotImplementedException();
        }

        public List<string> GetProductReceiveDetailExistsBatchNums(List<string> queryNums)
        {
            throw new NotImplementedException();
        }
    }
}
