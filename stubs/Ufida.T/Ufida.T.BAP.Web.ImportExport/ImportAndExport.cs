// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportAndExport, the platform's workbook side of an import, which no part
// holds: an import's template, its rows read into DTOs (a voucher's gathered into vouchers), its failed rows and an
// export's rows written back, through ClosedXML. A workbook's first row holds its columns' captions; the files lie in the
// web root's Templates folder, named as the pages name them.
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
        /// <summary>The import's template (a workbook whose first row holds its columns' captions), written afresh under a
        /// name of its own ({ticks}_{voucher}.xlsx), which the pages rename to the part after its first '_'.</summary>
        public string GetTemplate(object metaData, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            return WriteRows(metaData, new DTO[0], (string)((DTO)metaData).GetFieldValue("VoucherName"));
        }

        /// <summary>The rows (DTOs keyed as the import keys them) under their columns' captions in a new workbook of the
        /// name (NewPath); its path.</summary>
        private static string WriteRows(object metaData, IEnumerable<DTO> rows, string name)
        {
            List<DTO> columns = ImportExportService.Columns(metaData);
            string path = NewPath(name);
            Write(path, columns.Select(c => (string)c.GetFieldValue("Caption")), rows.Select(r => columns.Select(c => r.GetFieldValue(Key(c)))));
            return path;
        }

        /// <summary>The workbook's first sheet below its captions, each column's cell found by its caption (a column that the
        /// workbook lacks stays empty): a DTO a row that passes its columns' checks (a required column holds a value, a
        /// decimal or date column one of that type, read as such), under the column's Key; for a voucher's import (its
        /// description names an Importer and the voucher's Dto) those rows gathered into vouchers by their key column.
        /// Last, the OperateLogs of the rows that failed, each with its reasons.</summary>
        public System.Collections.IList TransferExcelToDTOS(object metaData, string serverExcelFullName, bool isClear, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            List<DTO> columns = ImportExportService.Columns(metaData);
            var failed = new Ufida.T.EAP.DTS.DTO.OperateLogs { VoucherName = ((DTO)metaData).GetFieldValue("VoucherName"), Title = ((DTO)metaData).GetFieldValue("Title") };
            var rows = new List<DTO>();
            using (var workbook = new XLWorkbook(serverExcelFullName))
            {
                IXLWorksheet sheet = workbook.Worksheet(1);
                List<string> captions = Captions(sheet);
                foreach (IXLRow line in sheet.RowsUsed().Where(r => r.RowNumber() > 1 && !r.IsEmpty()))
                {
                    var row = new DTO();
                    var failures = new List<string>();
                    foreach (DTO column in columns)
                    {
                        int index = captions.IndexOf((string)column.GetFieldValue("Caption"));
                        string text = index < 0 ? string.Empty : line.Cell(index + 1).GetString().Trim();
                        row.SetFieldValue(Key(column), Read(column, text, failures));
                    }
                    if (failures.Count > 0)
                    {
                        failed.Add(new Ufida.T.EAP.DTS.DTO.FailLogDTO(string.Join("；", failures), row));
                        continue;
                    }
                    rows.Add(row);
                }
            }
            Type voucherType = ImportExportService.NamedType(metaData, "Importer") == null ? null : ImportExportService.NamedType(metaData, "Dto");
            var results = new System.Collections.ArrayList(voucherType == null ? rows : Vouchers(voucherType, rows, columns));
            results.Add(failed);
            return results;
        }

        /// <summary>Where a row's value stands: a line's column under its Table and Field, a head's under its Field.</summary>
        internal static string Key(DTO column)
        {
            string table = (string)column.GetFieldValue("Table");
            return (table == null ? string.Empty : table + ".") + (string)column.GetFieldValue("Field");
        }

        /// <summary>The cell's value as its column's type (null where empty); a refusal added where it isn't one.</summary>
        private static object Read(DTO column, string text, List<string> failures)
        {
            string type = (string)column.GetFieldValue("Type");
            decimal number;
            DateTime date;
            if (text.Length == 0)
            {
                if ((string)column.GetFieldValue("Required") == "true")
                {
                    failures.Add(column.GetFieldValue("Caption") + "不能为空");
                }
                return null;
            }
            if (type == "decimal")
            {
                if (decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number))
                {
                    return number;
                }
                failures.Add(column.GetFieldValue("Caption") + "不是数字：" + text);
            }
            else if (type == "date")
            {
                if (DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                {
                    return date;
                }
                failures.Add(column.GetFieldValue("Caption") + "不是日期：" + text);
            }
            return text;
        }

        /// <summary>The rows gathered into vouchers of the type by their key column (the voucher's ImportVoucherCode; its rows
        /// under ImportRows): the head's columns from its first row, a line of each Table's list from each row.</summary>
        private static List<DTO> Vouchers(Type voucherType, List<DTO> rows, List<DTO> columns)
        {
            string key = Key(columns.First(c => (string)c.GetFieldValue("Key") == "true"));
            var vouchers = new List<DTO>();
            foreach (IGrouping<string, DTO> group in rows.GroupBy(r => Convert.ToString(r.GetFieldValue(key))))
            {
                var voucher = (DTO)Activator.CreateInstance(voucherType);
                voucher.SetDynamicFieldValue("ImportVoucherCode", group.Key);
                voucher.SetDynamicFieldValue("ImportRows", group.ToList());
                foreach (DTO column in columns.Where(c => c.GetFieldValue("Table") == null))
                {
                    Set(voucher, column, group.First().GetFieldValue(Key(column)));
                }
                foreach (DTO row in group)
                {
                    foreach (IGrouping<object, DTO> table in columns.Where(c => c.GetFieldValue("Table") != null).GroupBy(c => c.GetFieldValue("Table")))
                    {
                        System.Reflection.PropertyInfo list = Property(voucherType, (string)table.Key);
                        Type lineType = list.PropertyType.GetGenericArguments()[0];
                        var lines = (System.Collections.IList)list.GetValue(voucher, null);
                        if (lines == null)
                        {
                            list.SetValue(voucher, lines = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(lineType)), null);
                        }
                        object line = Activator.CreateInstance(lineType);
                        foreach (DTO column in table)
                        {
                            Set(line, column, row.GetFieldValue(Key(column)));
                        }
                        lines.Add(line);
                    }
                }
                vouchers.Add(voucher);
            }
            return vouchers;
        }

        /// <summary>A row as a DTO of the type, each column's value in its field.</summary>
        internal static object Typed(Type type, DTO row, List<DTO> columns)
        {
            object typed = Activator.CreateInstance(type);
            foreach (DTO column in columns)
            {
                Set(typed, column, row.GetFieldValue(Key(column)));
            }
            return typed;
        }

        /// <summary>Sets the column's field of the target to the value: an archive's code ("ref") as the dynamic field
        /// OLD_{Field}, which the import class resolves; else the property of that name (the most derived), else a DTO's
        /// dynamic field.</summary>
        private static void Set(object target, DTO column, object value)
        {
            string field = (string)column.GetFieldValue("Field");
            System.Reflection.PropertyInfo property = Property(target.GetType(), field);
            if (value == null)
            {
                return;
            }
            if ((string)column.GetFieldValue("Type") == "ref")
            {
                ((DTO)target).SetDynamicFieldValue("OLD_" + field, value);
            }
            else if (property != null && property.CanWrite)
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(target, type == typeof(object) || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type), null);
            }
            else if (target is DTO)
            {
                ((DTO)target).SetDynamicFieldValue(field, value);
            }
        }

        /// <summary>The column's field of the target, as Set sets it: an archive's ("ref") as the archive's code; else the
        /// property's value, else a DTO's dynamic field.</summary>
        internal static object Get(object target, DTO column)
        {
            object value = Value(target, (string)column.GetFieldValue("Field"));
            return value != null && (string)column.GetFieldValue("Type") == "ref" ? Value(value, "Code") : value;
        }

        /// <summary>The value of the target's property of the name (the most derived), else of a DTO's dynamic field.</summary>
        internal static object Value(object target, string field)
        {
            System.Reflection.PropertyInfo property = Property(target.GetType(), field);
            return property != null ? property.GetValue(target, null) : target is DTO ? ((DTO)target).GetDynamicFieldValue(field) : null;
        }

        private static System.Reflection.PropertyInfo Property(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                System.Reflection.PropertyInfo property = type.GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.IgnoreCase);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>The failed rows in a workbook: the shown columns and the reason of each; its path.</summary>
        public string GenerateFailLog(Ufida.T.EAP.DTS.DTO.OperateLogs operLogs, Ufida.T.BAP.Web.ImportExport.VoucherType vType, object metaData)
        {
            List<DTO> columns = ImportExportService.Columns(metaData).Where(c => !true.Equals(c.GetFieldValue("Hidden"))).ToList();
            string path = TemplatesFolder() + "\\" + DateTime.Now.Ticks + "_" + ((DTO)metaData).GetFieldValue("Title") + "_失败.xlsx";
            Write(path, columns.Select(c => (string)c.GetFieldValue("Caption")).Concat(new[] { "错误信息" }),
                operLogs.Select(log => columns.Select(c => log.Dto.GetFieldValue(Key(c))).Concat(new object[] { log.FailMsg })));
            return path;
        }

        /// <summary>The captions in a sheet's first row, in order.</summary>
        internal static List<string> Captions(IXLWorksheet sheet)
        {
            return sheet.Row(1).Cells(1, Math.Max(1, sheet.Row(1).LastCellUsed() == null ? 1 : sheet.Row(1).LastCellUsed().Address.ColumnNumber))
                .Select(c => c.GetString().Trim()).ToList();
        }

        /// <summary>A new workbook's path in the Templates folder: {ticks}_{name}.xlsx.</summary>
        private static string NewPath(string name)
        {
            return TemplatesFolder() + "\\" + DateTime.Now.Ticks + "_" + name + ".xlsx";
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

        /// <summary>An export's rows (ImportExportService.ExportData's) in a workbook under their columns' captions, named
        /// after the import's title ({ticks}_{title}.xlsx, which the export page renames to the part after its first '_').</summary>
        public string TransferDTOToExcel(object meta, System.Collections.IList dtoWithIDs, VoucherType type)
        {
            return WriteRows(meta, dtoWithIDs.Cast<DTO>(), (string)((DTO)meta).GetFieldValue("Title"));
        }

        /// <summary>The same for the batch of the number (from 0): {ticks}_{title}_{number + 1}.xlsx.</summary>
        public string TransferDTOToExcel(object meta, System.Collections.IList dtoWithIDs, VoucherType type, int i)
        {
            return WriteRows(meta, dtoWithIDs.Cast<DTO>(), ((DTO)meta).GetFieldValue("Title") + "_" + (i + 1));
        }

        /// <summary>The batches' workbooks as one, named as TransferDTOToExcel names it, their rows in order; the batches'
        /// files are taken away.</summary>
        public string CombineExcel(object meta, System.Collections.Generic.List<string> excelFileNames)
        {
            List<string> captions = ImportExportService.Columns(meta).Select(c => (string)c.GetFieldValue("Caption")).ToList();
            var rows = new List<IEnumerable<object>>();
            foreach (string file in excelFileNames)
            {
                using (var workbook = new XLWorkbook(file))
                {
                    rows.AddRange(workbook.Worksheet(1).RowsUsed().Where(r => r.RowNumber() > 1)
                        .Select(r => Enumerable.Range(1, captions.Count).Select(c => (object)r.Cell(c).GetString()).ToList()));
                }
                File.Delete(file);
            }
            string path = NewPath((string)((DTO)meta).GetFieldValue("Title"));
            Write(path, captions, rows);
            return path;
        }

        /// <summary>An actor's rights (the table's rows under its columns' names) as a workbook in the Templates folder, named
        /// after the actor; its path.</summary>
        public string ExportExcelWithAspose(System.Data.DataTable table, string actorName, bool isField)
        {
            string path = TemplatesFolder() + "\\" + DateTime.Now.Ticks + "_" + actorName + ".xlsx";
            Write(path, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName), table.Rows.Cast<System.Data.DataRow>().Select(r => r.ItemArray));
            return path;
        }
    }
}
