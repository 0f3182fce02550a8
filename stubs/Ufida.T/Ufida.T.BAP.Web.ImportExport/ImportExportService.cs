// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportService, the platform's import engine, which no part holds:
// an import's description (its title, kind and columns) is read from Appserver/config/ImportExport/{voucherName}.xml.
// The rows that the workbook's reading failed come back as failures. Of the others: a voucher's rows, gathered into
// vouchers, go to the import class that the description names (Importer: its ImportVoucher, which answers the refused
// vouchers by code); an archive's rows go to the service member that it names (Service, Method: called with each row, as
// the description's Dto where it names one), else into the archive's table (Table, a column a field; a user-defined
// archive's in AA_UserDefineArticleRecord), where a row of the same key is replaced. An export reads that table back, a
// voucher's the kept vouchers (VoucherStore) a row a line, or the records that the Service keeps (its member Export).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Ufida.T.EAP.DTS.DTO;

namespace Ufida.T.BAP.Web.ImportExport
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class ImportExportService : Ufida.T.AA.Interface.IDataTransfer
    {
        /// <summary>The import's kind: its description's RecordType; a user-defined archive's, which has no description, Emp
        /// (the kind that its own import page reads it as).</summary>
        public Ufida.T.BAP.Web.ImportExport.VoucherType GetRecordType(string voucherName)
        {
            return IsArticle(voucherName) ? VoucherType.Emp : (VoucherType)Enum.Parse(typeof(VoucherType), (string)Description(voucherName).Attribute("RecordType"), true);
        }

        /// <summary>Whether the name is a user-defined archive's, which no shipped description has.</summary>
        private static bool IsArticle(string voucherName)
        {
            return DescriptionPath(voucherName) == null && new Ufida.T.AA.Interface.UserDefineArticle.UserDefineArticleDictService().GetInstanceByName(voucherName) != null;
        }

        /// <summary>The import's description: its attributes (Title, RecordType, ...) as fields, and "Columns", a DTO a
        /// column with its Field, Caption and, where given, Type ("decimal", "date", "ref": an archive's code), Required,
        /// Key and Table (the voucher's list of lines that the column belongs to). A user-defined archive, which has no
        /// description, answers its layout, as its own import page reads it (IUserDefineArticleIOService).</summary>
        public Ufida.T.EAP.Domains.DTO GetDetaMeta(string voucherName, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
            if (IsArticle(voucherName))
            {
                var layout = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleIOService>().GetArticleTableInfo(voucherName);
                layout.SetFieldValue("VoucherName", voucherName);
                return layout;
            }
            XElement description = Description(voucherName);
            var meta = new DTO();
            meta.SetFieldValue("VoucherName", voucherName);
            foreach (XAttribute attribute in description.Attributes())
            {
                meta.SetFieldValue(attribute.Name.LocalName, attribute.Value);
            }
            meta.SetFieldValue("Columns", description.Elements("Column").Select(c =>
            {
                var column = new DTO();
                foreach (XAttribute attribute in c.Attributes())
                {
                    column.SetFieldValue(attribute.Name.LocalName, attribute.Value);
                }
                return column;
            }).ToList());
            return meta;
        }

        /// <summary>The columns of an import's description.</summary>
        internal static List<DTO> Columns(object metaData)
        {
            var layout = metaData as Ufida.T.EAP.SystemObject.TongGrid.TableInfo;
            if (layout != null)
            {
                // A user-defined archive's layout (IUserDefineArticleIOService): a column each, by its name and title; one that
                // may not be empty is required; the first (the code) is the key.
                return layout.Columns.Select((c, i) =>
                {
                    var column = new DTO();
                    column.SetFieldValue("Field", Convert.ToString(c.Name));
                    column.SetFieldValue("Caption", c.Title);
                    column.SetFieldValue("Required", c.AllowNull ? "false" : "true");
                    column.SetFieldValue("Key", i == 0 ? "true" : "false");
                    return column;
                }).ToList();
            }
            return (List<DTO>)((DTO)metaData).GetFieldValue("Columns");
        }

        /// <summary>The type of the description's attribute (a full type name) among the loaded assemblies.</summary>
        internal static Type NamedType(object metaData, string attribute)
        {
            string name = (string)((DTO)metaData).GetFieldValue(attribute);
            return name == null ? null : Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().First(t => t.FullName == name);
        }

        /// <summary>The path of the import's description; null where none ships.</summary>
        private static string DescriptionPath(string voucherName)
        {
            string path = voucherName != null && Regex.IsMatch(voucherName, "^[A-Za-z0-9_]+$")
                ? Ufida.T.EAP.Aop.AppserverConfig.Path("ImportExport", voucherName + ".xml")
                : null;
            return path != null && File.Exists(path) ? path : null;
        }

        private static XElement Description(string voucherName)
        {
            string path = DescriptionPath(voucherName);
            if (path == null)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("NoSuchImport", "没有此导入：" + voucherName) { DetailMessage = "没有此导入：" + voucherName };
            }
            return XDocument.Load(path).Root;
        }

        /// <summary>Imports the rows that the workbook's reading gave (TransferExcelToDTOS: its failures are the list's
        /// OperateLogs); the rows that fail come back, each with its reason.</summary>
        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(object metaData, string voucherName, System.Collections.IList results, bool p3)
        {
            var logs = new OperateLogs { VoucherName = voucherName, Title = (string)((DTO)metaData).GetFieldValue("Title"), OperateDateTime = DateTime.Now };
            foreach (OperateLogs read in results.OfType<OperateLogs>())
            {
                logs.AddRange(read);
            }
            List<object> rows = results.Cast<object>().Where(r => !(r is OperateLogs)).ToList();
            Type importer = NamedType(metaData, "Importer");
            int succeeded = importer != null ? ImportVouchers(metaData, voucherName, importer, rows, logs) : KeepRows(metaData, voucherName, rows, logs);
            logs.SucceedCount = succeeded;
            logs.FailCount = logs.Count;
            return logs;
        }

        /// <summary>Hands the vouchers to the import class; a refused voucher's rows fail with its reasons.</summary>
        private static int ImportVouchers(object metaData, string voucherName, Type importer, List<object> vouchers, OperateLogs logs)
        {
            var param = new Dictionary<string, object> { { "VoucherName", voucherName }, { "VoucherTypeCode", ((DTO)metaData).GetFieldValue("VoucherTypeCode") } };
            Dictionary<string, object> refused;
            try
            {
                refused = (Dictionary<string, object>)importer.GetMethod("ImportVoucher").Invoke(Activator.CreateInstance(importer),
                    new object[] { vouchers.Cast<DTO>().ToList(), param });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
            foreach (DTO voucher in vouchers.Cast<DTO>())
            {
                object reasons;
                if (refused.TryGetValue(Convert.ToString(voucher.GetFieldValue("ImportVoucherCode")), out reasons))
                {
                    string message = string.Join("；", ((IEnumerable)reasons).Cast<Exception>().Select(Message));
                    foreach (DTO row in (IEnumerable<DTO>)voucher.GetDynamicFieldValue("ImportRows"))
                    {
                        logs.Add(new FailLogDTO(message, row));
                    }
                }
            }
            return vouchers.Count - refused.Count;
        }

        /// <summary>A refusal as the log shows it: a business rule's code, with its message where that says more.</summary>
        private static string Message(Exception e)
        {
            var refusal = e as Ufida.T.EAP.ErrorInfo.BusinessException;
            return refusal == null || refusal.ErrorCode == null || refusal.ErrorCode == refusal.Message ? e.Message
                : refusal.ErrorCode + "：" + refusal.Message;
        }

        /// <summary>Hands each row to the description's service member (as the description's Dto where it names one), else
        /// writes it into the archive's table.</summary>
        private static int KeepRows(object metaData, string voucherName, List<object> rows, OperateLogs logs)
        {
            DTO keyColumn = Columns(metaData).FirstOrDefault(c => (string)c.GetFieldValue("Key") == "true");
            Type service = NamedType(metaData, "Service");
            Type dtoType = NamedType(metaData, "Dto");
            int succeeded = 0;
            foreach (DTO row in rows)
            {
                if (service != null)
                {
                    try
                    {
                        service.GetMethod((string)((DTO)metaData).GetFieldValue("Method")).Invoke(Ufida.T.EAP.Aop.ServiceFactory.getService(service),
                            new[] { dtoType == null ? row : ImportAndExport.Typed(dtoType, row, Columns(metaData)) });
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        logs.Add(new FailLogDTO(Message(e.InnerException), row));
                        continue;
                    }
                }
                else
                {
                    try
                    {
                        WriteRow(metaData, voucherName, keyColumn, row);
                    }
                    catch (Exception e)
                    {
                        logs.Add(new FailLogDTO(Message(e), row));
                        continue;
                    }
                }
                succeeded++;
            }
            return succeeded;
        }

        /// <summary>Writes the row into the archive's table: the description's (Table: a column a field), or, for a
        /// user-defined archive's layout, AA_UserDefineArticleRecord under the archive (its code and name, its own columns'
        /// values as JSON); the row of the same key (and archive) is replaced, else one is added under a new ID.</summary>
        private static void WriteRow(object metaData, string voucherName, DTO keyColumn, DTO row)
        {
            var values = new Dictionary<string, object>();
            var keys = new List<string>();
            string table;
            if (metaData is Ufida.T.EAP.SystemObject.TongGrid.TableInfo)
            {
                table = "AA_UserDefineArticleRecord";
                var article = (Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO)new Ufida.T.AA.Interface.UserDefineArticle.UserDefineArticleDictService().GetInstanceByName(voucherName);
                values["idarticledict"] = article.ID;
                values["code"] = row.GetFieldValue("Code");
                values["name"] = row.GetFieldValue("Name");
                values["columnvalues"] = Newtonsoft.Json.JsonConvert.SerializeObject(Columns(metaData).Select(c => (string)c.GetFieldValue("Field"))
                    .Where(f => f != "Code" && f != "Name").ToDictionary(f => f, f => row.GetFieldValue(f)));
                keys.AddRange(new[] { "idarticledict", "code" });
            }
            else
            {
                table = (string)((DTO)metaData).GetFieldValue("Table");
                if (table == null)
                {
                    throw new InvalidOperationException("The import " + voucherName + " names no archive's table.");
                }
                foreach (DTO column in Columns(metaData))
                {
                    values[(string)column.GetFieldValue("Field")] = row.GetFieldValue((string)column.GetFieldValue("Field"));
                }
                keys.Add((string)keyColumn.GetFieldValue("Field"));
            }
            Ufida.T.EAP.Dal.DBSession session = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            var parameters = values.ToDictionary(v => "@" + v.Key, v => v.Value);
            if (session.findTable("update " + table + " set " + string.Join(", ", values.Keys.Select(c => c + " = @" + c))
                + " where " + string.Join(" and ", keys.Select(k => k + " = @" + k)) + " returning id", parameters).DataTable.Rows.Count == 0)
            {
                parameters["@id"] = Ufida.T.EAP.Domains.VoucherStore.NewId();
                session.findTable("insert into " + table + " (id, " + string.Join(", ", values.Keys) + ") values (@id, "
                    + string.Join(", ", values.Keys.Select(c => "@" + c)) + ") returning id", parameters);
            }
        }

        public Ufida.T.EAP.SystemObject.VoucherInfo GetVoucherInfoAltered(string voucherName)
        {
            throw new NotImplementedException();
        }

        /// <summary>The same (as ImportData does).</summary>
        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(Ufida.T.EAP.Domains.DTO meta, string voucherName, System.Collections.IList dtos, bool p3, bool p4)
        {
            return ImportData((object)meta, voucherName, dtos, p3);
        }

        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(Ufida.T.EAP.Domains.DTO metaData, string voucherName, System.Collections.IList dtos, bool isImportStopped)
        {
            return ImportData((object)metaData, voucherName, dtos, isImportStopped);
        }

        /// <summary>The rows that one workbook of an export takes; more are exported in batches of this many.</summary>
        private const int ExportNumOnce = 10000;

        /// <summary>The rows of the import's archive (its description's, else the one that its name gives) under the
        /// condition, each a DTO keyed as the import keys it; the log counts them.</summary>
        public System.Collections.IList ExportData(ref Ufida.T.EAP.DTS.DTO.OperateLogs oLogs, Ufida.T.EAP.Domains.DTO metaData, string voucherName, string condition, bool isExportStopped)
        {
            return Logged(oLogs, Rows(metaData ?? GetDetaMeta(voucherName, VoucherType.Archive), voucherName, condition, isExportStopped));
        }

        /// <summary>The same, the batch of the number (from 0) of ExportNumOnce rows.</summary>
        public System.Collections.IList ExportData(ref Ufida.T.EAP.DTS.DTO.OperateLogs oLogs, string voucherName, string condition, bool isExportStopped, int exportTimes)
        {
            return Logged(oLogs, Rows(GetDetaMeta(voucherName, VoucherType.Archive), voucherName, condition, isExportStopped)
                .Skip(exportTimes * ExportNumOnce).Take(ExportNumOnce).ToList());
        }

        /// <summary>How many batches the export takes; -1 where its rows fit in one workbook.</summary>
        public int ExportTimes(string templateName, string condition, bool isExportStopped)
        {
            int count = Rows(GetDetaMeta(templateName, VoucherType.Archive), templateName, condition, isExportStopped).Count;
            return count <= ExportNumOnce ? -1 : (count + ExportNumOnce - 1) / ExportNumOnce;
        }

        /// <summary>The rows, their count and the time in the export's log.</summary>
        private static System.Collections.IList Logged(OperateLogs oLogs, List<DTO> rows)
        {
            oLogs.OperateDateTime = DateTime.Now;
            oLogs.SucceedCount = rows.Count;
            oLogs.FailCount = oLogs.Count;
            return rows;
        }

        /// <summary>The archive's rows, in the order of their IDs, where the condition (a where clause, as the export's
        /// filter gives it) holds: those of the description's table, or a user-defined archive's records (its own
        /// columns' values from their JSON); a row whose table marks it disabled only where isExportStopped asks for it.
        /// A voucher's (its description names an Importer): the kept vouchers of its Dto whose heads meet the condition, a
        /// row a line (RecordRows); where the description names an Export, what its Service's member of that name reads
        /// (all that the service keeps).</summary>
        private static List<DTO> Rows(DTO metaData, string voucherName, string condition, bool isExportStopped)
        {
            string where = " where (" + (string.IsNullOrWhiteSpace(condition) ? "1=1" : condition) + ")";
            var parameters = new Dictionary<string, object>();
            string sql;
            if (NamedType(metaData, "Importer") != null)
            {
                return RecordRows(metaData, Ufida.T.EAP.Domains.VoucherStore.Select(NamedType(metaData, "Dto"), where));
            }
            if (metaData.GetFieldValue("Export") != null)
            {
                Type service = NamedType(metaData, "Service");
                object kept = service.GetMethod((string)metaData.GetFieldValue("Export")).Invoke(Ufida.T.EAP.Aop.ServiceFactory.getService(service), new object[0]);
                return RecordRows(metaData, ((kept as IDictionary)?.Values ?? (IEnumerable)kept).Cast<object>());
            }
            if (metaData is Ufida.T.EAP.SystemObject.TongGrid.TableInfo)
            {
                parameters["@article"] = ((Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO)new Ufida.T.AA.Interface.UserDefineArticle.UserDefineArticleDictService().GetInstanceByName(voucherName)).ID;
                sql = "select * from AA_UserDefineArticleRecord" + where + " and idarticledict = @article order by id";
            }
            else if (metaData.GetFieldValue("Table") != null)
            {
                sql = "select * from " + metaData.GetFieldValue("Table") + where + " order by id";
            }
            else
            {
                throw new InvalidOperationException("The export of " + voucherName + " names no archive's table.");
            }
            var rows = new List<DTO>();
            foreach (System.Data.DataRow line in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(sql, parameters).DataTable.Rows)
            {
                System.Data.DataColumnCollection names = line.Table.Columns;
                if (!isExportStopped && names.Contains("disabled") && Convert.ToString(line["disabled"]) == "1")
                {
                    continue;
                }
                var values = names.Contains("columnvalues") ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(Convert.ToString(line["columnvalues"])) : null;
                var row = new DTO();
                foreach (DTO column in Columns(metaData))
                {
                    string field = (string)column.GetFieldValue("Field");
                    object value = null;
                    if (names.Contains(field))
                    {
                        value = line[field] == DBNull.Value ? null : line[field];
                    }
                    else if (values != null)
                    {
                        values.TryGetValue(field, out value);
                    }
                    row.SetFieldValue(ImportAndExport.Key(column), value);
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>The rows of the records (vouchers, or kept DTOs): a row a line of the description's lines (the Table of
        /// its line columns), else a row a record, each column's value as ImportAndExport.Get reads it (a "ref" as the
        /// archive's code), the record's (head's) columns on each of its lines' rows.</summary>
        private static List<DTO> RecordRows(DTO metaData, IEnumerable<object> records)
        {
            List<DTO> columns = Columns(metaData);
            string lines = columns.Select(c => (string)c.GetFieldValue("Table")).FirstOrDefault(t => t != null);
            var rows = new List<DTO>();
            foreach (object record in records)
            {
                foreach (object line in lines == null ? new[] { record } : ((IEnumerable)ImportAndExport.Value(record, lines) ?? new object[0]).Cast<object>())
                {
                    var row = new DTO();
                    foreach (DTO column in columns)
                    {
                        row.SetFieldValue(ImportAndExport.Key(column), ImportAndExport.Get(column.GetFieldValue("Table") == null ? record : line, column));
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
