// Stand-in for Ufida.T.EAP.UIP.Base.BaseIOData, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.UIP.Base
{
    public class BaseIOData
    {
        public Ufida.T.EAP.DTS.DTO.OperateLogs GennerateLogsForFirtTableLayer(string voucherTitle, Dictionary<string, string> fileTempTableNames)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportDataWithOverRecords(string voucherTitle, Dictionary<string, string> conTempTableNames, Dictionary<string, Dictionary<string, object>> conTempTableColumnsAndType, Dictionary<string, string> conTempTableOutNames, bool istrue, bool newlyBuild, bool @checked)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(string voucherTitle, Dictionary<string, string> conTempTableNames, Dictionary<string, Dictionary<string, object>> conTempTableColumnsAndType, Dictionary<string, string> conTempTableOutNames, bool istrue, bool newlyBuild, bool @checked)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.BAP.Web.ImportExport.ImportExportConfigInfo GetConfigInfo(string voucherName)
        {
            throw new NotImplementedException();
        }
    }
}
