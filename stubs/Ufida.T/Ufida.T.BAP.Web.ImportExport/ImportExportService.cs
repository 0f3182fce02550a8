// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportService, the platform's import engine, which no part holds:
// an import's description (its title, kind and columns) is read from Appserver/config/ImportExport/{voucherName}.xml.
// The rows that the workbook's reading failed come back as failures. Of the others: a voucher's rows, gathered into
// vouchers, go to the import class that the description names (Importer: its ImportVoucher, which answers the refused
// vouchers by code); an archive's rows go to the service member that it names (Service, Method: called with each row, as
// the description's Dto where it names one), else are kept in memory, by the import and the row's key.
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
        /// <summary>The rows imported so far: by import, by the row's key.</summary>
        private static readonly Dictionary<string, Dictionary<string, DTO>> imported = new Dictionary<string, Dictionary<string, DTO>>(StringComparer.OrdinalIgnoreCase);

        public Ufida.T.BAP.Web.ImportExport.VoucherType GetRecordType(string voucherName)
        {
            return (VoucherType)Enum.Parse(typeof(VoucherType), (string)Description(voucherName).Attribute("RecordType"), true);
        }

        /// <summary>The import's description: its attributes (Title, RecordType, ...) as fields, and "Columns", a DTO a
        /// column with its Field, Caption and, where given, Type ("decimal", "date", "ref": an archive's code), Required,
        /// Key and Table (the voucher's list of lines that the column belongs to).</summary>
        public Ufida.T.EAP.Domains.DTO GetDetaMeta(string voucherName, Ufida.T.BAP.Web.ImportExport.VoucherType vType)
        {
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

        private static XElement Description(string voucherName)
        {
            string path = voucherName != null && Regex.IsMatch(voucherName, "^[A-Za-z0-9_]+$")
                ? Ufida.T.EAP.Aop.AppserverConfig.Path("ImportExport", voucherName + ".xml")
                : null;
            if (path == null || !File.Exists(path))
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
        /// keeps it under its key.</summary>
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
                    string key = keyColumn != null ? Convert.ToString(row.GetFieldValue((string)keyColumn.GetFieldValue("Field"))) : Guid.NewGuid().ToString();
                    lock (imported)
                    {
                        Dictionary<string, DTO> kept;
                        if (!imported.TryGetValue(voucherName, out kept))
                        {
                            imported[voucherName] = kept = new Dictionary<string, DTO>();
                        }
                        kept[key] = row;
                    }
                }
                succeeded++;
            }
            return succeeded;
        }

        public Ufida.T.EAP.SystemObject.VoucherInfo GetVoucherInfoAltered(string voucherName)
        {
            throw new NotImplementedException();
        }

        /// <summary>The same; a row under a key already imported replaces it (as ImportData does).</summary>
        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(Ufida.T.EAP.Domains.DTO meta, string voucherName, System.Collections.IList dtos, bool p3, bool p4)
        {
            return ImportData((object)meta, voucherName, dtos, p3);
        }

        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(Ufida.T.EAP.Domains.DTO metaData, string voucherName, System.Collections.IList dtos, bool isImportStopped)
        {
            return ImportData((object)metaData, voucherName, dtos, isImportStopped);
        }

        public System.Collections.IList ExportData(ref Ufida.T.EAP.DTS.DTO.OperateLogs oLogs, Ufida.T.EAP.Domains.DTO metaData, string voucherName, string condition, bool isExportStopped)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList ExportData(ref Ufida.T.EAP.DTS.DTO.OperateLogs oLogs, string voucherName, string condition, bool isExportStopped, int exportTimes)
        {
            throw new NotImplementedException();
        }

        public int ExportTimes(string templateName, string condition, bool isExportStopped)
        {
            throw new NotImplementedException();
        }
    }
}
