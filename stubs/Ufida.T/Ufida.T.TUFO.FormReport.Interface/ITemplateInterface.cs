// Stand-in for Ufida.T.TUFO.FormReport.Interface.ITemplateInterface, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface ITemplateInterface
    {
        dynamic GetTemplateId();

        bool CreateTemplateFormulas(List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO> reportTemplateFormulasDtos);

        Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormatDTO GetTemplateFormatByID(string iD);

        List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO> GetTemplateBasicByTable(string currentSubSys);

        Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO GetTemplateBasicByID(string templateTypeId);

        bool UpgradeTemplateFormula(string templateId);

        List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateModelDTO> GetTemplateModelByID(string templateId);

        List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO> GetTemplateFormulasByID(string templateId);

        List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaCheckDTO> GetReportCheckFormula(string pageId);

        bool UpdateTemplate(Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO reportTemplateBasicInfo, Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormatDTO reportTemplateFormatDto, List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO> reportTemplateFormulasDtos, List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateModelDTO> reportTemplateModelDtos);

        bool ImportTemplate(Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO reportTemplateBasicInfo, List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateModelDTO> reportTemplateModelDtos, Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormatDTO reportTemplateFormatDto, object templateFlag);

        object GetTemplateBasicByTypeID(object special, string value);
    }
}
