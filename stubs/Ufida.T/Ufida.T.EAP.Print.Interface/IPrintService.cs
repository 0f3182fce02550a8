// Stand-in for Ufida.T.EAP.Print.Interface.IPrintService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.Print.Interface
{
    public interface IPrintService
    {
        string GetMenuCodeByVoucherName(string vouchername);

        string GetModuleNameByVoucherName(string vouchername);

        string GetModuleNameByReportName(string vouchername);

        string GetTemplateTitleByID(string templateid);

        string GetTemplateTs(string templateid);

        bool HasTheTemplateByTitle(string voucherName, string title);

        bool HasTheTemplateByTitle(string voucherName, string title, string p2);

        void UpdateTemplateTitle(string nodeId, string p1);

        string GetDsName();

        DataTable GetPrintCfgListByTemplateId(string templateId, string printClass);

        void DeletePrintCfgGlobal(string printerName, string templateId, string printClass);

        void UpdatePrintCfgGlobal(string templateId, string printerName, string printCfgJson, bool bForAll);

        bool CheckLocalPrint();

        string GetOrgId();

        string GetVoucherNameByTemplateID(string templateid);

        Ufida.T.EAP.Print.DTO.PrintTemplateDTO GetDefaultTemplateByName(string voucherName);

        string GettemplateType(string templateid);

        void DeleteDesignField(string printDirName, string fieldName);

        void UpdateDesignField(string printDirName, string fieldName, bool p2);

        string GetVoucherMainDetailName(string vouchername);

        string[] GetGSLabelPrintLicenceArray();

        bool IsUserDevImageColumn(string vouchername, string filedName);

        bool IsReport(string reportName);

        Ufida.T.EAP.Data.UFTable GetDirs(string p0);

        Ufida.T.EAP.Data.UFTable GetDirs();

        void SetDefaultTemplate(string templateid2, string userID, string voucherName, string empty);

        void CancelDefaultTemplate(string templateid, string userID, string voucherName, string _printClass);

        void DeleteTemplate(string id, string vchName);

        IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetSelectTemplateList(string voucherName, string p1, string userID, string p3);

        Ufida.T.EAP.Print.DTO.PrintTemplateDTO GetTemplateByID(string newId);

        string GetDirTitleByName(string name);

        dynamic GetTemplateByTemplateName(string name);

        IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetTemplateList(string voucherName);

        IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetTemplateList(string voucherName, string p1);

        void Update(Ufida.T.EAP.Print.DTO.PrintTemplateDTO p0);

        DataTable GetVoucherAllPrintBusOpt(string voucherName, string printClass);

        void SaveAndSetPurePrintBussetting(string userID, string templateid, string empty, string busOptString);

        string ReadPurePrintBussetting(string userid, string templateid, string empty);

        List<Ufida.T.EAP.Print.DTO.PrintSelectOptionDTO> GetSelectPintOption(string voucherName, string printClass);

        string GetDefaultTemplateId(string userID, string vouchername, string printclass, string p3);

        string GetDefaultTemplateId(string userID, string vouchername, string printclass);

        bool HasBusSetUpForVoucherLabel(string voucherName);

        IList<Ufida.T.EAP.Print.DTO.PrintDirDTO> GetDirsFromReportList();

        IList<Ufida.T.EAP.Print.DTO.PrintDirDTO> GetDirsFromVoucherList();

        void SetDefaultTemplateChangeSys(string p0);

        IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> GetLableTemplateList(string name, string str, object p2, string userID);

        dynamic GetTemplatesByName(string p0);
    }
}
