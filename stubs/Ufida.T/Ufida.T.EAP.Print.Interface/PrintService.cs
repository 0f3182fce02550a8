// Stand-in for the platform's print service (IPrintService): the print directories (Appserver/config/Print/PrintDirs.xml),
// the print templates of each voucher, each user's default template and print options, the printers' settings and the
// designer's field choices, kept in memory; the print designer, which makes the templates, and its printing are not rebuilt.
using System;
using System.Collections.Generic;
using System.Data;
using Ufida.T.EAP.Print.DTO;

namespace Ufida.T.EAP.Print.Interface
{
    public class PrintService : IPrintService
    {
        private readonly Dictionary<string, List<PrintTemplateDTO>> templates = new Dictionary<string, List<PrintTemplateDTO>>();

        /// <summary>Each user's print options, by user and template.</summary>
        private readonly Dictionary<string, List<KeyValuePair<string, string>>> busSettings = new Dictionary<string, List<KeyValuePair<string, string>>>();

        private List<PrintTemplateDTO> Templates(string voucherName)
        {
            lock (templates)
            {
                List<PrintTemplateDTO> list;
                if (!templates.TryGetValue(voucherName ?? string.Empty, out list))
                {
                    templates[voucherName ?? string.Empty] = list = new List<PrintTemplateDTO>();
                }
                return new List<PrintTemplateDTO>(list);
            }
        }

        /// <summary>Each printer's settings for a template: template, printer, settings, user ("" for every user).</summary>
        private readonly List<string[]> printCfgs = new List<string[]>();

        /// <summary>Whether a print directory's field shows in the designer's field tree, by directory and field.</summary>
        private readonly Dictionary<string, bool> designFields = new Dictionary<string, bool>();

        /// <summary>Each user's default template, by user and voucher.</summary>
        private readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        /// <summary>Whether the designer shows (true) or hides (false) the directory's field; null where it left it as the data
        /// dictionary sets it.</summary>
        internal bool? IsDesignFieldShown(string printDirName, string fieldName)
        {
            lock (designFields)
            {
                bool shown;
                return designFields.TryGetValue(printDirName + "\n" + fieldName, out shown) ? shown : (bool?)null;
            }
        }

        /// <summary>A kept template by its ID (the caller holds the lock).</summary>
        private PrintTemplateDTO Find(string id)
        {
            foreach (var list in templates.Values)
            {
                var found = list.Find(t => t.ID == id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static string NewTs()
        {
            return DateTime.Now.Ticks.ToString();
        }

        private static string CurrentUserId()
        {
            return (string)Ufida.T.EAP.DataStruct.LoginInfoHelper.GetUserID() ?? string.Empty;
        }

        /// <summary>The print directories, from Appserver/config/Print/PrintDirs.xml.</summary>
        private static List<System.Xml.Linq.XElement> DirElements()
        {
            string path = Ufida.T.EAP.Aop.AppserverConfig.Path("Print", "PrintDirs.xml");
            var list = new List<System.Xml.Linq.XElement>();
            if (System.IO.File.Exists(path))
            {
                list.AddRange(System.Xml.Linq.XDocument.Load(path).Root.Elements("Dir"));
            }
            return list;
        }

        private static List<PrintDirDTO> Dirs()
        {
            return DirElements().ConvertAll(e => new PrintDirDTO { ID = (string)e.Attribute("ID"), Name = (string)e.Attribute("Name"), Title = (string)e.Attribute("Title") });
        }

        /// <summary>0 for a voucher's directory, 1 for a report's, -1 where there is none of the name.</summary>
        private static int DirType(string name)
        {
            var dir = DirElements().Find(e => (string)e.Attribute("Name") == name);
            return dir == null ? -1 : (int)dir.Attribute("Type");
        }

        private static string DirAttribute(string name, int type, string attribute)
        {
            var dir = DirElements().Find(e => (string)e.Attribute("Name") == name && (int)e.Attribute("Type") == type);
            return dir == null ? string.Empty : (string)dir.Attribute(attribute) ?? string.Empty;
        }

        private static Ufida.T.EAP.Data.UFTable DirTable(List<PrintDirDTO> dirs)
        {
            var table = new DataTable("PrintDir");
            foreach (string column in new[] { "ID", "Name", "Title" })
            {
                table.Columns.Add(column, typeof(string));
            }
            dirs.ForEach(d => table.Rows.Add((string)d.ID, d.Name, d.Title));
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        public string GetMenuCodeByVoucherName(string vouchername)
        {
            return DirAttribute(vouchername, 0, "MenuCode");
        }

        public string GetModuleNameByVoucherName(string vouchername)
        {
            return DirAttribute(vouchername, 0, "Module");
        }

        public string GetModuleNameByReportName(string vouchername)
        {
            return DirAttribute(vouchername, 1, "Module");
        }

        public string GetTemplateTitleByID(string templateid)
        {
            var template = GetTemplateByID(templateid);
            return template == null ? string.Empty : template.Title;
        }

        public string GetTemplateTs(string templateid)
        {
            var template = GetTemplateByID(templateid);
            return template == null || template.Ts == null ? string.Empty : template.Ts.ToString();
        }

        public bool HasTheTemplateByTitle(string voucherName, string title)
        {
            return Templates(voucherName).Exists(t => t.Title == title);
        }

        public bool HasTheTemplateByTitle(string voucherName, string title, string p2)
        {
            return Templates(voucherName).Exists(t => t.Title == title);
        }

        public void UpdateTemplateTitle(string nodeId, string p1)
        {
            // The caller doubles the quotes for the SQL it once went into; the title is kept as written.
            lock (templates)
            {
                var template = Find(nodeId);
                if (template != null)
                {
                    template.Title = (p1 ?? string.Empty).Replace("''", "'");
                    template.Ts = NewTs();
                }
            }
        }

        public string GetDsName()
        {
            // The signed-in user's data source, else the database that the data access works on.
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            if (user != null && !string.IsNullOrEmpty(user.DataSource))
            {
                return user.DataSource;
            }
            return new Npgsql.NpgsqlConnectionStringBuilder(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString).Database;
        }

        public DataTable GetPrintCfgListByTemplateId(string templateId, string printClass)
        {
            var table = new DataTable("PrintCfg");
            foreach (string column in new[] { "TemplateID", "PrinterName", "PrintCfg", "UserID" })
            {
                table.Columns.Add(column, typeof(string));
            }
            string user = CurrentUserId();
            lock (printCfgs)
            {
                foreach (var cfg in printCfgs.FindAll(c => c[0] == templateId && (c[3] == string.Empty || c[3] == user)))
                {
                    table.Rows.Add(cfg);
                }
            }
            return table;
        }

        public void DeletePrintCfgGlobal(string printerName, string templateId, string printClass)
        {
            lock (printCfgs)
            {
                printCfgs.RemoveAll(c => c[0] == templateId && c[1] == printerName);
            }
        }

        public void UpdatePrintCfgGlobal(string templateId, string printerName, string printCfgJson, bool bForAll)
        {
            // A printer's settings for the template: for every user, or for the signed-in user only; they replace the ones kept.
            string user = bForAll ? string.Empty : CurrentUserId();
            lock (printCfgs)
            {
                printCfgs.RemoveAll(c => c[0] == templateId && c[1] == printerName && c[3] == user);
                printCfgs.Add(new[] { templateId, printerName, printCfgJson, user });
            }
        }

        public bool CheckLocalPrint()
        {
            // Local printing goes through the print plug-in installed on the user's machine, which isn't here.
            return false;
        }

        public string GetOrgId()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            return user == null ? string.Empty : user.OrgId ?? string.Empty;
        }

        public string GetVoucherNameByTemplateID(string templateid)
        {
            lock (templates)
            {
                foreach (var pair in templates)
                {
                    if (pair.Value.Exists(t => t.ID == templateid))
                    {
                        return pair.Key;
                    }
                }
            }
            return string.Empty;
        }

        public Ufida.T.EAP.Print.DTO.PrintTemplateDTO GetDefaultTemplateByName(string voucherName)
        {
            string id = GetDefaultTemplateId(CurrentUserId(), voucherName, string.Empty);
            return id == string.Empty ? null : GetTemplateByID(id);
        }

        public string GettemplateType(string templateid)
        {
            var template = GetTemplateByID(templateid);
            return template == null ? string.Empty : template.TemplateType.ToString();
        }

        public void DeleteDesignField(string printDirName, string fieldName)
        {
            lock (designFields)
            {
                designFields.Remove(printDirName + "\n" + fieldName);
            }
        }

        public void UpdateDesignField(string printDirName, string fieldName, bool p2)
        {
            // Whether the field shows in the print designer's field tree (true) or is hidden (false); deleting it falls back to
            // the data dictionary's setting.
            lock (designFields)
            {
                designFields[printDirName + "\n" + fieldName] = p2;
            }
        }

        public string GetVoucherMainDetailName(string vouchername)
        {
            // The voucher's head: the DTO that its layout names, where one is shipped.
            try
            {
                var voucher = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IVoucherService>().getVoucherInfo(vouchername);
                return voucher.DtoName ?? string.Empty;
            }
            catch (InvalidOperationException)
            {
                return string.Empty;
            }
        }

        public string[] GetGSLabelPrintLicenceArray()
        {
            // The label printing libraries (and their licences) that the system loaded: none is installed here.
            return new string[0];
        }

        public bool IsUserDevImageColumn(string vouchername, string filedName)
        {
            // A user-defined image column is defined in the voucher designer; user-defined items start empty here.
            return false;
        }

        public bool IsReport(string reportName)
        {
            return DirType(reportName) == 1;
        }

        public Ufida.T.EAP.Data.UFTable GetDirs(string p0)
        {
            return DirTable(Dirs().FindAll(d => string.Equals(d.Name, p0, StringComparison.OrdinalIgnoreCase)));
        }

        public Ufida.T.EAP.Data.UFTable GetDirs()
        {
            return DirTable(Dirs());
        }

        public void SetDefaultTemplate(string templateid2, string userID, string voucherName, string empty)
        {
            lock (defaults)
            {
                defaults[userID + "\n" + voucherName] = templateid2;
            }
        }

        public void CancelDefaultTemplate(string templateid, string userID, string voucherName, string _printClass)
        {
            lock (defaults)
            {
                string kept;
                if (defaults.TryGetValue(userID + "\n" + voucherName, out kept) && kept == templateid)
                {
                    defaults.Remove(userID + "\n" + voucherName);
                }
            }
        }

        public void DeleteTemplate(string id, string vchName)
        {
            lock (templates)
            {
                List<PrintTemplateDTO> list;
                if (templates.TryGetValue(vchName ?? string.Empty, out list))
                {
                    list.RemoveAll(t => t.ID == id);
                }
            }
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetSelectTemplateList(string voucherName, string p1, string userID, string p3)
        {
            // The voucher's chosen templates, each marked default where it is the user's default. The SQL condition (p1) that
            // the callers add can't be evaluated on the kept templates.
            string id = GetDefaultTemplateId(userID, voucherName, p3);
            var list = Templates(voucherName).FindAll(t => t.IsSelect);
            list.ForEach(t => t.IsDefault = t.ID == id);
            return list;
        }

        public Ufida.T.EAP.Print.DTO.PrintTemplateDTO GetTemplateByID(string newId)
        {
            lock (templates)
            {
                return Find(newId);
            }
        }

        public string GetDirTitleByName(string name)
        {
            var dir = Dirs().Find(d => d.Name == name);
            return dir == null ? string.Empty : dir.Title;
        }

        public dynamic GetTemplateByTemplateName(string name)
        {
            lock (templates)
            {
                foreach (var list in templates.Values)
                {
                    var found = list.Find(t => t.ID == name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetTemplateList(string voucherName)
        {
            return Templates(voucherName);
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetTemplateList(string voucherName, string p1)
        {
            return Templates(voucherName);
        }

        public void Update(Ufida.T.EAP.Print.DTO.PrintTemplateDTO p0)
        {
            // Saves a kept template: it replaces the one of its ID, with a new time stamp.
            lock (templates)
            {
                foreach (var list in templates.Values)
                {
                    int index = list.FindIndex(t => t.ID == p0.ID);
                    if (index >= 0)
                    {
                        p0.Ts = NewTs();
                        list[index] = p0;
                        return;
                    }
                }
            }
        }

        /// <summary>The print options that the voucher's print class offers (id, name, title, controlType, val, defval): the
        /// print designer's option definitions aren't here, so a voucher offers none.</summary>
        public DataTable GetVoucherAllPrintBusOpt(string voucherName, string printClass)
        {
            var table = new DataTable("PrintBusOpt");
            foreach (string column in new[] { "id", "name", "title", "controlType", "val", "defval" })
            {
                table.Columns.Add(column, typeof(string));
            }
            return table;
        }

        /// <summary>Keeps a user's print options for a template, given as "name=value&amp;name=value"; they replace the ones kept.</summary>
        public void SaveAndSetPurePrintBussetting(string userID, string templateid, string empty, string busOptString)
        {
            var options = new List<KeyValuePair<string, string>>();
            foreach (string pair in (busOptString ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                options.Add(equals < 0 ? new KeyValuePair<string, string>(pair, string.Empty) : new KeyValuePair<string, string>(pair.Substring(0, equals), pair.Substring(equals + 1)));
            }
            lock (busSettings)
            {
                busSettings[userID + "\n" + templateid] = options;
            }
        }

        /// <summary>A user's print options for a template as XML, one element each holding its name and then its value; empty where
        /// none are kept.</summary>
        public string ReadPurePrintBussetting(string userid, string templateid, string empty)
        {
            List<KeyValuePair<string, string>> options;
            lock (busSettings)
            {
                if (!busSettings.TryGetValue(userid + "\n" + templateid, out options))
                {
                    return string.Empty;
                }
            }
            var root = new System.Xml.Linq.XElement("PrintBusSetting");
            foreach (var option in options)
            {
                root.Add(new System.Xml.Linq.XElement("Option", new System.Xml.Linq.XElement("Name", option.Key), new System.Xml.Linq.XElement("Value", option.Value)));
            }
            return root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        public List<Ufida.T.EAP.Print.DTO.PrintSelectOptionDTO> GetSelectPintOption(string voucherName, string printClass)
        {
            // Like GetVoucherAllPrintBusOpt: the print designer's option definitions aren't here, so a voucher offers none.
            return new List<PrintSelectOptionDTO>();
        }

        public string GetDefaultTemplateId(string userID, string vouchername, string printclass, string p3)
        {
            return GetDefaultTemplateId(userID, vouchername, printclass);
        }

        public string GetDefaultTemplateId(string userID, string vouchername, string printclass)
        {
            // The user's default template of the voucher, while it is kept; else none.
            string id;
            lock (defaults)
            {
                if (!defaults.TryGetValue(userID + "\n" + vouchername, out id))
                {
                    return string.Empty;
                }
            }
            return Templates(vouchername).Exists(t => t.ID == id) ? id : string.Empty;
        }

        public bool HasBusSetUpForVoucherLabel(string voucherName)
        {
            // Whether print options are kept for one of the voucher's label templates.
            var labels = Templates(voucherName).FindAll(t => t.TemplateType == 3);
            lock (busSettings)
            {
                foreach (string key in busSettings.Keys)
                {
                    if (labels.Exists(t => key.EndsWith("\n" + t.ID)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintDirDTO> GetDirsFromReportList()
        {
            return Dirs().FindAll(d => DirType(d.Name) == 1);
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintDirDTO> GetDirsFromVoucherList()
        {
            return Dirs().FindAll(d => DirType(d.Name) == 0);
        }

        public void SetDefaultTemplateChangeSys(string p0)
        {
            // The user's template becomes the user's default of its voucher, in place of the system's.
            string voucherName = GetVoucherNameByTemplateID(p0);
            if (voucherName != string.Empty)
            {
                SetDefaultTemplate(p0, CurrentUserId(), voucherName, string.Empty);
            }
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetLableTemplateList(string name, string str, object p2, string userID)
        {
            // The voucher's label templates (template type 3), each marked default where it is the user's default.
            string id = GetDefaultTemplateId(userID, name, string.Empty);
            var list = Templates(name).FindAll(t => t.TemplateType == 3);
            list.ForEach(t => t.IsDefault = t.ID == id);
            return list;
        }

        public dynamic GetTemplatesByName(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
