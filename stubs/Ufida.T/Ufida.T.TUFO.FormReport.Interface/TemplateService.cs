// Stand-in for the form reports' template service (ITemplateInterface), which no part holds: keeps the templates that it is
// given in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.TUFO.FormReport.DTO;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public class TemplateService : ITemplateInterface
    {
        private readonly List<ReportTemplateBasicDTO> templates = new List<ReportTemplateBasicDTO>();
        private readonly Dictionary<string, ReportTemplateFormatDTO> formats = new Dictionary<string, ReportTemplateFormatDTO>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<ReportTemplateFormulasDTO>> formulas = new Dictionary<string, List<ReportTemplateFormulasDTO>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<ReportTemplateModelDTO>> models = new Dictionary<string, List<ReportTemplateModelDTO>>(StringComparer.OrdinalIgnoreCase);

        public dynamic GetTemplateId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>The templates of a subsystem, in the order they came.</summary>
        public List<ReportTemplateBasicDTO> GetTemplateBasicByTable(string currentSubSys)
        {
            lock (templates)
            {
                return templates.Where(t => string.Equals(t.SubSysId, currentSubSys, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        public ReportTemplateBasicDTO GetTemplateBasicByID(string templateTypeId)
        {
            lock (templates)
            {
                return templates.FirstOrDefault(t => string.Equals(t.TemplateID, templateTypeId, StringComparison.OrdinalIgnoreCase));
            }
        }

        public ReportTemplateFormatDTO GetTemplateFormatByID(string iD)
        {
            ReportTemplateFormatDTO format;
            lock (templates)
            {
                return formats.TryGetValue(iD ?? string.Empty, out format) ? format : null;
            }
        }

        public List<ReportTemplateModelDTO> GetTemplateModelByID(string templateId)
        {
            List<ReportTemplateModelDTO> list;
            lock (templates)
            {
                return models.TryGetValue(templateId ?? string.Empty, out list) ? new List<ReportTemplateModelDTO>(list) : new List<ReportTemplateModelDTO>();
            }
        }

        /// <summary>Keeps a template with its format and models; a template of the same id is replaced.</summary>
        public bool ImportTemplate(ReportTemplateBasicDTO reportTemplateBasicInfo, List<ReportTemplateModelDTO> reportTemplateModelDtos, ReportTemplateFormatDTO reportTemplateFormatDto, object templateFlag)
        {
            if (reportTemplateBasicInfo == null || string.IsNullOrEmpty(reportTemplateBasicInfo.TemplateID))
            {
                return false;
            }
            lock (templates)
            {
                templates.RemoveAll(t => string.Equals(t.TemplateID, reportTemplateBasicInfo.TemplateID, StringComparison.OrdinalIgnoreCase));
                templates.Add(reportTemplateBasicInfo);
                formats[reportTemplateBasicInfo.TemplateID] = reportTemplateFormatDto;
                models[reportTemplateBasicInfo.TemplateID] = reportTemplateModelDtos ?? new List<ReportTemplateModelDTO>();
            }
            return true;
        }

        /// <summary>Keeps each sheet's formulas under its template; refused where a template isn't kept.</summary>
        public bool CreateTemplateFormulas(List<ReportTemplateFormulasDTO> reportTemplateFormulasDtos)
        {
            lock (templates)
            {
                foreach (ReportTemplateFormulasDTO item in reportTemplateFormulasDtos ?? new List<ReportTemplateFormulasDTO>())
                {
                    if (GetTemplateBasicByID(item.TemplateID) == null)
                    {
                        return false;
                    }
                    List<ReportTemplateFormulasDTO> list;
                    if (!formulas.TryGetValue(item.TemplateID, out list))
                    {
                        formulas[item.TemplateID] = list = new List<ReportTemplateFormulasDTO>();
                    }
                    list.Add(item);
                }
            }
            return true;
        }

        public bool UpgradeTemplateFormula(string templateId)
        {
            throw new NotImplementedException();
        }

        public List<ReportTemplateFormulasDTO> GetTemplateFormulasByID(string templateId)
        {
            List<ReportTemplateFormulasDTO> list;
            lock (templates)
            {
                return formulas.TryGetValue(templateId ?? string.Empty, out list) ? new List<ReportTemplateFormulasDTO>(list) : new List<ReportTemplateFormulasDTO>();
            }
        }

        public List<ReportFormulaCheckDTO> GetReportCheckFormula(string pageId)
        {
            throw new NotImplementedException();
        }

        public bool UpdateTemplate(ReportTemplateBasicDTO flag2, ReportTemplateFormatDTO flag3, List<ReportTemplateFormulasDTO> flag4, List<ReportTemplateModelDTO> flag5)
        {
            throw new NotImplementedException();
        }

        public object GetTemplateBasicByTypeID(object special, string value)
        {
            throw new NotImplementedException();
        }
    }
}
