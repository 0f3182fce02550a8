// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportService, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ImportExport
{
    public class ImportExportService
    {
        public Ufida.T.BAP.Web.ImportExport.VoucherType GetRecordType(string voucherName)
        {
            throw new NotImplementedException();
        }

        public dynamic GetDetaMeta(string voucherName, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(object metaData, string voucherName, System.Collections.IList results, bool p3)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.SystemObject.VoucherInfo GetVoucherInfoAltered(string voucherName)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(Ufida.T.EAP.Domains.DTO meta, string voucherName, System.Collections.IList dtos, bool p3, bool p4)
        {
            throw new NotImplementedException();
        }

        public int ExportTimes(string templateName, string condition, bool isExportStopped)
        {
            throw new NotImplementedException();
        }
    }
}
