// Stand-in for the platform's print service (IPrintService): the print templates of each voucher, kept in memory; the
// print designer and its printing are not rebuilt.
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

        public string GetMenuCodeByVoucherName(string vouchername)
        {
            throw new NotImplementedException();
        }

        public string GetModuleNameByVoucherName(string vouchername)
        {
            throw new NotImplementedException();
        }

        public string GetModuleNameByReportName(string vouchername)
        {
            throw new NotImplementedException();
        }

        public string GetTemplateTitleByID(string templateid)
        {
            throw new NotImplementedException();
        }

        public string GetTemplateTs(string templateid)
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public string GetDsName()
        {
            throw new NotImplementedException();
        }

        public DataTable GetPrintCfgListByTemplateId(string templateId, string printClass)
        {
            throw new NotImplementedException();
        }

        public void DeletePrintCfgGlobal(string printerName, string templateId, string printClass)
        {
            throw new NotImplementedException();
        }

        public void UpdatePrintCfgGlobal(string templateId, string printerName, string printCfgJson, bool bForAll)
        {
            throw new NotImplementedException();
        }

        public bool CheckLocalPrint()
        {
            throw new NotImplementedException();
        }

        public string GetOrgId()
        {
            throw new NotImplementedException();
        }

        public string GetVoucherNameByTemplateID(string templateid)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Print.DTO.PrintTemplateDTO GetDefaultTemplateByName(string voucherName)
        {
            throw new NotImplementedException();
        }

        public string GettemplateType(string templateid)
        {
            throw new NotImplementedException();
        }

        public void DeleteDesignField(string printDirName, string fieldName)
        {
            throw new NotImplementedException();
        }

        public void UpdateDesignField(string printDirName, string fieldName, bool p2)
        {
            throw new NotImplementedException();
        }

        public string GetVoucherMainDetailName(string vouchername)
        {
            throw new NotImplementedException();
        }

        public string[] GetGSLabelPrintLicenceArray()
        {
            throw new NotImplementedException();
        }

        public bool IsUserDevImageColumn(string vouchername, string filedName)
        {
            throw new NotImplementedException();
        }

        public bool IsReport(string reportName)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetDirs(string p0)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetDirs()
        {
            throw new NotImplementedException();
        }

        public void SetDefaultTemplate(string templateid2, string userID, string voucherName, string empty)
        {
            throw new NotImplementedException();
        }

        public void CancelDefaultTemplate(string templateid, string userID, string voucherName, string _printClass)
        {
            throw new NotImplementedException();
        }

        public void DeleteTemplate(string id, string vchName)
        {
            throw new NotImplementedException();
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetSelectTemplateList(string voucherName, string p1, string userID, string p3)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Print.DTO.PrintTemplateDTO GetTemplateByID(string newId)
        {
            throw new NotImplementedException();
        }

        public string GetDirTitleByName(string name)
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetTemplateList(string voucherName, string p1)
        {
            throw new NotImplementedException();
        }

        public void Update(Ufida.T.EAP.Print.DTO.PrintTemplateDTO p0)
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public string GetDefaultTemplateId(string userID, string vouchername, string printclass, string p3)
        {
            throw new NotImplementedException();
        }

        public string GetDefaultTemplateId(string userID, string vouchername, string printclass)
        {
            throw new NotImplementedException();
        }

        public bool HasBusSetUpForVoucherLabel(string voucherName)
        {
            throw new NotImplementedException();
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintDirDTO> GetDirsFromReportList()
        {
            throw new NotImplementedException();
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintDirDTO> GetDirsFromVoucherList()
        {
            throw new NotImplementedException();
        }

        public void SetDefaultTemplateChangeSys(string p0)
        {
            throw new NotImplementedException();
        }

        public IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetLableTemplateList(string name, string str, object p2, string userID)
        {
            throw new NotImplementedException();
        }

        public dynamic GetTemplatesByName(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
