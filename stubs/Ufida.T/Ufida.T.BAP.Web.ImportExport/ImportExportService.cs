// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportService, the platform's import engine, which no part holds:
// an import's description (its title, kind and columns) is read from Appserver/config/ImportExport/{voucherName}.xml;
// the rows that pass their columns' checks are kept in memory, by the import and the row's key, and the others come
// back as failures.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Ufida.T.EAP.DTS.DTO;

namespace Ufida.T.BAP.Web.ImportExport
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class ImportExportService
    {
        /// <summary>The rows imported so far: by import, by the row's key.</summary>
        private static readonly Dictionary<string, Dictionary<string, DTO>> imported = new Dictionary<string, Dictionary<string, DTO>>(StringComparer.OrdinalIgnoreCase);

        public Ufida.T.BAP.Web.ImportExport.VoucherType GetRecordType(string voucherName)
        {
            return (VoucherType)Enum.Parse(typeof(VoucherType), (string)Description(voucherName).Attribute("RecordType"), true);
        }

        /// <summary>The import's description: its attributes (Title, RecordType, ...) as fields, and "Columns", a DTO a
        /// column with its Field, Caption and, where given, Type ("decimal"), Required and Key.</summary>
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

        /// <summary>Keeps each row whose required columns hold a value and whose decimal columns a number (as that number),
        /// under its key column's value; the rows that fail come back, each with its reason.</summary>
        public Ufida.T.EAP.DTS.DTO.OperateLogs ImportData(object metaData, string voucherName, System.Collections.IList results, bool p3)
        {
            var logs = new OperateLogs { VoucherName = voucherName, Title = (string)((DTO)metaData).GetFieldValue("Title"), OperateDateTime = DateTime.Now };
            List<DTO> columns = Columns(metaData);
            DTO keyColumn = columns.FirstOrDefault(c => (string)c.GetFieldValue("Key") == "true");
            int succeeded = 0;
            foreach (DTO row in results)
            {
                var failures = new List<string>();
                foreach (DTO column in columns)
                {
                    string field = (string)column.GetFieldValue("Field");
                    string value = Convert.ToString(row.GetFieldValue(field));
                    decimal number;
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        if ((string)column.GetFieldValue("Required") == "true")
                        {
                            failures.Add(column.GetFieldValue("Caption") + "不能为空");
                        }
                    }
                    else if ((string)column.GetFieldValue("Type") == "decimal")
                    {
                        if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                        {
                            row.SetFieldValue(field, number);
                        }
                        else
                        {
                            failures.Add(column.GetFieldValue("Caption") + "不是数字：" + value);
                        }
                    }
                }
                if (failures.Count > 0)
                {
                    logs.Add(new FailLogDTO(string.Join("；", failures), row));
                    continue;
                }
                lock (imported)
                {
                    Dictionary<string, DTO> rows;
                    if (!imported.TryGetValue(voucherName, out rows))
                    {
                        imported[voucherName] = rows = new Dictionary<string, DTO>();
                    }
                    rows[keyColumn != null ? Convert.ToString(row.GetFieldValue((string)keyColumn.GetFieldValue("Field"))) : Guid.NewGuid().ToString()] = row;
                }
                succeeded++;
            }
            logs.SucceedCount = succeeded;
            logs.FailCount = logs.Count;
            return logs;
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
