// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportAndExport, the platform's workbook side of an import, which no part
// holds: an archive's template, its rows read into DTOs and its failed rows written back, through ClosedXML. A workbook's
// first row holds its columns' captions; the files lie in the web root's Templates folder, named as the pages name them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Ufida.T.BAP.Web.ImportExport
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class ImportAndExport
    {
        /// <summary>The import's template (a workbook whose first row holds its columns' captions), written afresh.</summary>
        public string GetTemplate(object metaData, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            string path = TemplatesFolder() + "\\" + ((DTO)metaData).GetFieldValue("VoucherName") + ".xlsx";
            Write(path, ImportExportService.Columns(metaData).Select(c => (string)c.GetFieldValue("Caption")), Enumerable.Empty<IEnumerable<object>>());
            return path;
        }

        /// <summary>A DTO for each row of the workbook's first sheet below its captions, each column's cell text under the
        /// column's field, found by its caption (a column that the workbook lacks stays empty).</summary>
        public System.Collections.IList TransferExcelToDTOS(object metaData, string serverExcelFullName, bool isClear, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            var rows = new List<DTO>();
            using (var workbook = new XLWorkbook(serverExcelFullName))
            {
                IXLWorksheet sheet = workbook.Worksheet(1);
                List<string> captions = Captions(sheet);
                foreach (IXLRow row in sheet.RowsUsed().Where(r => r.RowNumber() > 1 && !r.IsEmpty()))
                {
                    var dto = new DTO();
                    foreach (DTO column in ImportExportService.Columns(metaData))
                    {
                        int index = captions.IndexOf((string)column.GetFieldValue("Caption"));
                        dto.SetFieldValue((string)column.GetFieldValue("Field"), index < 0 ? null : row.Cell(index + 1).GetString().Trim());
                    }
                    rows.Add(dto);
                }
            }
            return rows;
        }

        /// <summary>The failed rows in a workbook: the shown columns and the reason of each; its path.</summary>
        public string GenerateFailLog(Ufida.T.EAP.DTS.DTO.OperateLogs operLogs, Ufida.T.BAP.Web.ImportExport.VoucherType vType, object metaData)
        {
            List<DTO> columns = ImportExportService.Columns(metaData).Where(c => !true.Equals(c.GetFieldValue("Hidden"))).ToList();
            string path = TemplatesFolder() + "\\" + DateTime.Now.Ticks + "_" + ((DTO)metaData).GetFieldValue("Title") + "_失败.xlsx";
            Write(path, columns.Select(c => (string)c.GetFieldValue("Caption")).Concat(new[] { "错误信息" }),
                operLogs.Select(log => columns.Select(c => log.Dto.GetFieldValue((string)c.GetFieldValue("Field"))).Concat(new object[] { log.FailMsg })));
            return path;
        }

        /// <summary>The captions in a sheet's first row, in order.</summary>
        internal static List<string> Captions(IXLWorksheet sheet)
        {
            return sheet.Row(1).Cells(1, Math.Max(1, sheet.Row(1).LastCellUsed() == null ? 1 : sheet.Row(1).LastCellUsed().Address.ColumnNumber))
                .Select(c => c.GetString().Trim()).ToList();
        }

        /// <summary>The web root's Templates folder, as the pages write it (created where there is none).</summary>
        private static string TemplatesFolder()
        {
            string folder = System.Web.HttpContext.Current.Request.MapPath("~") + "\\Templates";
            Directory.CreateDirectory(folder.Replace('\\', Path.DirectorySeparatorChar));
            return folder;
        }

        private static void Write(string path, IEnumerable<string> captions, IEnumerable<IEnumerable<object>> rows)
        {
            using (var workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.AddWorksheet("Sheet1");
                int column = 1;
                foreach (string caption in captions)
                {
                    sheet.Cell(1, column++).Value = caption;
                }
                int line = 2;
                foreach (IEnumerable<object> row in rows)
                {
                    column = 1;
                    foreach (object value in row)
                    {
                        sheet.Cell(line, column++).Value = value == null ? string.Empty : value.ToString();
                    }
                    line++;
                }
                workbook.SaveAs(path);
            }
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

        public string ExportExcelWithAspose(System.Data.DataTable table, string actorName, bool isField)
        {
            throw new NotImplementedException();
        }
    }
}
