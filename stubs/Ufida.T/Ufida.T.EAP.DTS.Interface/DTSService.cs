// Stand-in for the platform's data transfer service (IDTS): its template groups (which archives and vouchers can be
// exported and imported, by group) are the platform's definitions, which aren't here, so it holds none; the print
// template transfer isn't rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SM.VoucherSetting.DTO;

namespace Ufida.T.EAP.DTS.Interface
{
    public class DTSService : IDTS
    {
        private readonly List<TemplateGroupDTO> groups = new List<TemplateGroupDTO>();

        /// <summary>The template groups, as a list of TemplateGroupDTO.</summary>
        public object GetTemplateGroup()
        {
            lock (groups)
            {
                return groups.ToList();
            }
        }

        public IList<TemplateGroupDTO> GetTemplateGroups(Ufida.T.EAP.Aop.DTSTypeEnum userDataDict)
        {
            return (List<TemplateGroupDTO>)GetTemplateGroup();
        }

        /// <summary>The templates of the group of the name; none where there is no such group.</summary>
        public IList<TemplateDTO> GetTemplateDtosByGroupName(string p0, Ufida.T.EAP.Aop.DTSTypeEnum export)
        {
            lock (groups)
            {
                TemplateGroupDTO group = groups.FirstOrDefault(g => string.Equals(g.GroupName, p0, StringComparison.OrdinalIgnoreCase));
                return group == null || group.TemplateDtos == null ? new List<TemplateDTO>() : group.TemplateDtos.ToList();
            }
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

        public Dictionary<string, dynamic> GetMenuCodeNameFromTemplate()
        {
            throw new NotImplementedException();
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
