// Stand-in for the platform's data transfer service (IDTS): its template groups (which archives and vouchers can be
// exported and imported, by group) are the import descriptions that ship (Appserver/config/ImportExport/*.xml), each in
// its description's Group, else by its kind (an archive's among the base records, another's among the vouchers); the
// print template transfer isn't rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.SM.VoucherSetting.DTO;

namespace Ufida.T.EAP.DTS.Interface
{
    public class DTSService : IDTS
    {
        private static readonly Dictionary<string, string> GroupTitles = new Dictionary<string, string>
        {
            { "BaseRecord", "基础档案" }, { "Beginning", "期初余额" }, { "Voucher", "业务单据" }
        };

        /// <summary>The shipped import descriptions, by their voucher names.</summary>
        private static IEnumerable<Ufida.T.EAP.Domains.DTO> Descriptions()
        {
            var service = new ImportExportService();
            return Directory.GetFiles(Ufida.T.EAP.Aop.AppserverConfig.Path("ImportExport"), "*.xml").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => service.GetDetaMeta(Path.GetFileNameWithoutExtension(f), VoucherType.Archive));
        }

        /// <summary>A description's function code: its MenuCode, else its voucher type's code (a voucher's rights are its type's).</summary>
        private static string FunctionCode(Ufida.T.EAP.Domains.DTO meta)
        {
            return (string)meta.GetFieldValue("MenuCode") ?? (string)meta.GetFieldValue("VoucherTypeCode");
        }

        /// <summary>The template groups, as a list of TemplateGroupDTO (new lists each time: the pages add to them and take
        /// from them).</summary>
        public object GetTemplateGroup()
        {
            return Descriptions()
                .GroupBy(m => (string)m.GetFieldValue("Group") ?? ((string)m.GetFieldValue("RecordType") == "Archive" ? "BaseRecord" : "Voucher"))
                .OrderBy(g => GroupTitles.Keys.ToList().IndexOf(g.Key))
                .Select(g => new TemplateGroupDTO
                {
                    GroupName = g.Key,
                    GroupTitle = GroupTitles[g.Key],
                    TemplateDtos = g.Select(m => new TemplateDTO
                    {
                        Name = (string)m.GetFieldValue("VoucherName"),
                        Title = (string)m.GetFieldValue("Title"),
                        DisposalType = (int)Enum.Parse(typeof(VoucherType), (string)m.GetFieldValue("RecordType")),
                        MenuCode = FunctionCode(m)
                    }).ToList<TemplateDTO>()
                }).ToList();
        }

        public IList<TemplateGroupDTO> GetTemplateGroups(Ufida.T.EAP.Aop.DTSTypeEnum userDataDict)
        {
            return (List<TemplateGroupDTO>)GetTemplateGroup();
        }

        /// <summary>The templates of the group of the name; none where there is no such group.</summary>
        public IList<TemplateDTO> GetTemplateDtosByGroupName(string p0, Ufida.T.EAP.Aop.DTSTypeEnum export)
        {
            TemplateGroupDTO group = GetTemplateGroups(export).FirstOrDefault(g => string.Equals(g.GroupName, p0, StringComparison.OrdinalIgnoreCase));
            return group == null ? new List<TemplateDTO>() : group.TemplateDtos;
        }

        /// <summary>The import/export kind (its number, as TypeTransfer reads it) of the named import: its description's
        /// RecordType (Appserver/config/ImportExport/).</summary>
        public dynamic GetSpecialDisposal(string str)
        {
            var meta = new Ufida.T.BAP.Web.ImportExport.ImportExportService().GetDetaMeta(str, Ufida.T.BAP.Web.ImportExport.VoucherType.Archive);
            return (int)Enum.Parse(typeof(Ufida.T.BAP.Web.ImportExport.VoucherType), (string)meta.GetFieldValue("RecordType"));
        }

        public System.Data.DataTable GetPrintGetTemplate()
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable GetVoucherAllUserPrintTemplate(string templateName)
        {
            throw new NotImplementedException();
        }

        public List<string> ExportPrintTemplates(ref Ufida.T.EAP.DTS.DTO.OperateLogs olog, Dictionary<string, string> dicTemplates, string path)
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable GetAllPrintTemplate()
        {
            throw new NotImplementedException();
        }

        /// <summary>Each template's title and its function code (where it has one), which an import locks while it runs.</summary>
        public Dictionary<string, dynamic> GetMenuCodeNameFromTemplate()
        {
            var codes = new Dictionary<string, dynamic>();
            foreach (Ufida.T.EAP.Domains.DTO meta in Descriptions().Where(m => FunctionCode(m) != null))
            {
                codes[(string)meta.GetFieldValue("Title")] = FunctionCode(meta);
            }
            return codes;
        }

        public bool ImportPrintTemplates(bool isNewTemp, string str, string voucherName, string fileName, ref string msg)
        {
            throw new NotImplementedException();
        }

        public void GenerateErrExcel(string tempPath, List<string> tempFiles)
        {
            throw new NotImplementedException();
        }
    }
}
