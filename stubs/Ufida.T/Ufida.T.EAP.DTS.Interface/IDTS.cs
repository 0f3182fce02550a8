// Stand-in for Ufida.T.EAP.DTS.Interface.IDTS, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DTS.Interface
{
    public interface IDTS
    {
        dynamic GetSpecialDisposal(string str);

        System.Data.DataTable GetPrintGetTemplate();

        object GetTemplateGroup();

        System.Data.DataTable GetVoucherAllUserPrintTemplate(string templateName);

        System.Collections.Generic.List<string> ExportPrintTemplates(ref Ufida.T.EAP.DTS.DTO.OperateLogs olog, System.Collections.Generic.Dictionary<string, string> dicTemplates, string path);

        System.Data.DataTable GetAllPrintTemplate();

        System.Collections.Generic.Dictionary<string, dynamic> GetMenuCodeNameFromTemplate();

        bool ImportPrintTemplates(bool isNewTemp, string str, string voucherName, string fileName, ref string msg);

        void GenerateErrExcel(string tempPath, System.Collections.Generic.List<string> tempFiles);

        System.Collections.Generic.IList<Ufida.T.SM.VoucherSetting.DTO.TemplateGroupDTO> GetTemplateGroups(Ufida.T.EAP.Aop.DTSTypeEnum userDataDict);

        System.Collections.Generic.IList<Ufida.T.SM.VoucherSetting.DTO.TemplateDTO> GetTemplateDtosByGroupName(string p0, Ufida.T.EAP.Aop.DTSTypeEnum export);
    }
}
