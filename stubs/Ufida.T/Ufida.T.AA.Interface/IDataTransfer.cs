// Stand-in for Ufida.T.AA.Interface.IDataTransfer, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IDataTransfer
    {
        Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(Ufida.T.EAP.Domains.DTO metaData, string voucherName, System.Collections.IList dtos, bool isImportStopped);

        Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(Ufida.T.EAP.Domains.DTO metaData, string voucherName, System.Collections.IList dtos, bool isImportStopped, bool p4);

        System.Collections.IList ExportData(ref Ufida.T.EAP.DTS.DTO.OperateLogs oLogs, Ufida.T.EAP.Domains.DTO metaData, string voucherName, string condition, bool isExportStopped);

        System.Collections.IList ExportData(ref Ufida.T.EAP.DTS.DTO.OperateLogs oLogs, string voucherName, string condition, bool isExportStopped, int exportTimes);
    }
}
