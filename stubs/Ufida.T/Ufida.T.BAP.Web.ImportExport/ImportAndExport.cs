// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportAndExport, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ImportExport
{
    public class ImportAndExport
    {
        public string GetTemplate(object metaData, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList TransferExcelToDTOS(object metaData, string serverExcelFullName, bool isClear, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            throw new NotImplementedException();
        }

        public string GenerateFailLog(Ufida.T.EAP.DTS.DTO.OperateLogs operLogs, Ufida.T.BAP.Web.ImportExport.VoucherType vType, object metaData)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, string> CreateTempTable(Ufida.T.EAP.Domains.DTO metaData, string strFilepath, int p2, out System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> fileTempTableColumnsAndType, out System.Collections.Generic.Dictionary<string, string> fileTempTableOutNames, out System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> listForFileTemp)
        {
            throw new NotImplementedException();
        }

        public void ExcelToTempTable(Ufida.T.EAP.Domains.DTO metaData, string strFilepath, System.Collections.Generic.Dictionary<string, string> fileTempTableNames, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> listForFileTemp)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, string> CreateSecondLayerTempTable(Ufida.T.EAP.Domains.DTO metaData, string strFilepath, int p2, out System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> conTempTableColumnsAndType, out System.Collections.Generic.Dictionary<string, string> conTempTableOutNames, out System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> listForCon)
        {
            throw new NotImplementedException();
        }

        public void TempTableToSecondLayerTempTable(Ufida.T.EAP.Domains.DTO metaData, System.Collections.Generic.Dictionary<string, string> fileTempTableNames, System.Collections.Generic.Dictionary<string, string> conTempTableNames, string voucherTitle, string voucherTitle2, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> listForFileTemp, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> listForCon)
        {
            throw new NotImplementedException();
        }

        public string GenerateFailLogNew(System.Collections.Generic.Dictionary<string, string> conTempTableNames, Ufida.T.BAP.Web.ImportExport.VoucherType recordType, Ufida.T.EAP.Domains.DTO metaData, Ufida.T.EAP.DTS.DTO.OperateLogs operateLog)
        {
            throw new NotImplementedException();
        }

        public string GenerateFailLogForVarcharTempTable(System.Collections.Generic.Dictionary<string, string> fileTempTableNames, Ufida.T.BAP.Web.ImportExport.VoucherType recordType, Ufida.T.EAP.Domains.DTO metaData, Ufida.T.EAP.DTS.DTO.OperateLogs operateLog)
        {
            throw new NotImplementedException();
        }

        public void DropTempTable(System.Collections.Generic.Dictionary<string, string> fileTempTableNames)
        {
            throw new NotImplementedException();
        }

        public void UpdateMetaDataForComlumnImport(string fileUpLoadPath, Ufida.T.EAP.Domains.DTO meta, bool p2)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> GetlAllSolutionSandFields()
        {
            throw new NotImplementedException();
        }

        public void UpdateDefaultAddress(System.Collections.IList dtos)
        {
            throw new NotImplementedException();
        }

        public void UpdateBomForImportedVersion(System.Collections.IList dtos)
        {
            throw new NotImplementedException();
        }

        public void UpdateInventoryLocation(DateTime invLocationImportStart)
        {
            throw new NotImplementedException();
        }

        public string TransferDTOToExcel(object meta, System.Collections.IList dtoWithIDs, VoucherType type)
        {
            throw new NotImplementedException();
        }

        public string TransferDTOToExcel(object meta, System.Collections.IList dtoWithIDs, VoucherType type, int i)
        {
            throw new NotImplementedException();
        }

        public string CombineExcel(object meta, System.Collections.Generic.List<string> excelFileNames)
        {
            throw new NotImplementedException();
        }
    }
}
