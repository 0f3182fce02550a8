// Stand-in for the form reports' template service (ITemplateInterface), which no part holds: keeps the templates that it is
// given in memory. It is also the report type service (IReportType): the platform's catalogue of report types isn't here,
// so the types are those that the kept templates name (TypeID), each named by its id, in its first template's subsystem.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.TUFO.FormReport.DTO;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public class TemplateService : ITemplateInterface, IReportType
    {
        private readonly List<ReportTemplateBasicDTO> templates = new List<ReportTemplateBasicDTO>();
        private readonly Dictionary<string, ReportTemplateFormatDTO> formats = new Dictionary<string, ReportTemplateFormatDTO>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<ReportTemplateFormulasDTO>> formulas = new Dictionary<string, List<ReportTemplateFormulasDTO>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<ReportTemplateModelDTO>> models = new Dictionary<string, List<ReportTemplateModelDTO>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The types that the kept templates name, in the order they first came.</summary>
        public List<ReportTypeDTO> GetAllReportType()
        {
            lock (templates)
            {
                return templates.Where(t => !string.IsNullOrEmpty(t.TypeID)).GroupBy(t => t.TypeID, StringComparer.OrdinalIgnoreCase)
                    .Select(g => new ReportTypeDTO { TypeID = g.Key, TypeName = g.Key, ParentID = string.Empty, SubSysId = g.First().SubSysId }).ToList();
            }
        }

        /// <summary>The type that a kept template names; null where none names it.</summary>
        public ReportTypeDTO GetReportTypeByID(string typeID)
        {
            return GetAllReportType().FirstOrDefault(t => string.Equals(t.TypeID, typeID, StringComparison.OrdinalIgnoreCase));
        }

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

        /// <summary>Rebuilds the prompt formulas of a template saved by an older version: the formula engine that makes
        /// them is not rebuilt, so a kept template is left as it is (true); false where the template isn't kept.</summary>
        public bool UpgradeTemplateFormula(string templateId)
        {
            return GetTemplateBasicByID(templateId) != null;
        }

        public List<ReportTemplateFormulasDTO> GetTemplateFormulasByID(string templateId)
        {
            List<ReportTemplateFormulasDTO> list;
            lock (templates)
            {
                return formulas.TryGetValue(templateId ?? string.Empty, out list) ? new List<ReportTemplateFormulasDTO>(list) : new List<ReportTemplateFormulasDTO>();
            }
        }

        /// <summary>The template's check formulas: they come inside the template's file, which only the formula engine (not
        /// rebuilt) reads, so no template holds one here.</summary>
        public List<ReportFormulaCheckDTO> GetReportCheckFormula(string pageId)
        {
            return new List<ReportFormulaCheckDTO>();
        }

        /// <summary>Replaces a kept template's basic information, format, formulas and models; refused where it isn't kept.</summary>
        public bool UpdateTemplate(ReportTemplateBasicDTO reportTemplateBasicInfo, ReportTemplateFormatDTO reportTemplateFormatDto, List<ReportTemplateFormulasDTO> reportTemplateFormulasDtos, List<ReportTemplateModelDTO> reportTemplateModelDtos)
        {
            lock (templates)
            {
                if (reportTemplateBasicInfo == null || GetTemplateBasicByID(reportTemplateBasicInfo.TemplateID) == null)
                {
                    return false;
                }
                templates[templates.FindIndex(t => string.Equals(t.TemplateID, reportTemplateBasicInfo.TemplateID, StringComparison.OrdinalIgnoreCase))] = reportTemplateBasicInfo;
                formats[reportTemplateBasicInfo.TemplateID] = reportTemplateFormatDto;
                formulas[reportTemplateBasicInfo.TemplateID] = reportTemplateFormulasDtos ?? new List<ReportTemplateFormulasDTO>();
                models[reportTemplateBasicInfo.TemplateID] = reportTemplateModelDtos ?? new List<ReportTemplateModelDTO>();
            }
            return true;
        }

        /// <summary>The templates of the type, in the order they came (of the subsystem, where one is named).</summary>
        public object GetTemplateBasicByTypeID(object special, string value)
        {
            string subSys = Convert.ToString(special);
            lock (templates)
            {
                return templates.Where(t => string.Equals(t.TypeID, value, StringComparison.OrdinalIgnoreCase) && (string.IsNullOrEmpty(subSys) || string.Equals(t.SubSysId, subSys, StringComparison.OrdinalIgnoreCase))).ToList();
            }
        }
    }
}
