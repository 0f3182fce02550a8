/*
 * Rebuilds the team (production personnel) rows of a target manufacturing report detail from the
 * rows of a source detail. It first loads the IDs of the team rows already stored for the source
 * detail, then clears the target list and walks the source rows. Saved rows are reloaded and
 * marked updated, unsaved rows are created as new, and only rows that have a person are added.
 * Last, every stored row whose ID was not kept is reloaded, marked deleted and appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.AA.DTO;
using Ufida.T.UA.MP;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 设置制造报工单表体生产人员列表。
    /// </summary>
    public class SetManufactureReportTeamDetailsProcessor : BaseProcessor
    {
        public SetManufactureReportTeamDetailsProcessor(Dictionary<string, object> paramsDic) : base(paramsDic)
        { }

        public override void Execute()
        {
            RealExecute();
        }

        private void RealExecute()
        {
            ManufactureReportDetailDTO detail = paramsDic["source"] as ManufactureReportDetailDTO;//原始DTO
            ManufactureReportDetailDTO newDetail = paramsDic["target"] as ManufactureReportDetailDTO;//目的DTO

            // deletelist holds the IDs of the team rows stored before this edit, and sourceId
            // holds the IDs of the stored rows this edit keeps. Their difference is what gets
            // marked deleted.
            IList<string> deletelist = new List<string>();
            List<string> sourceId = new List<string>();
            IPersonService personService = ServiceFactory.getService() as IPersonService;
            ManufactureReportBP mrBP = new ManufactureReportBP();

            // A detail with no ID has never been saved, so it has no stored team rows and
            // deletelist stays empty.
            if (detail.ID != null && !string.IsNullOrEmpty(detail.ID.ToString()))
            {
                IList<Ufida.T.EAP.Domains.DTO> deleteDTOs = mrBP.FindTeamList("ID", "IdManufactureReportDetailDTO = " + detail.ID.ToString()).Cast<Ufida.T.EAP.Domains.DTO>().ToList();
                foreach (Ufida.T.EAP.Domains.DTO deleteDTO in deleteDTOs)
                {
                    deletelist.Add(deleteDTO.ID.ToString());
                }
            }
            // The target list is cleared so that its final content is exactly the kept, new and
            // deleted rows built below.
            newDetail.ManufactureReportTeamDetails.Clear();
            int idx = 0;
            foreach (ManufactureReportTeamDetailDTO teamDetail in detail.ManufactureReportTeamDetails)
            {
                ManufactureReportTeamDetailDTO newTeamDetail = null;
                if (teamDetail.ID != null && !string.IsNullOrEmpty(teamDetail.ID.ToString()))
                {
                    // A saved row is reloaded from storage and given the source's Ts, so the
                    // update carries the timestamp from the edited row.
                    newTeamDetail = mrBP.FindDetaiManufactureReportTeamDetailDTOId(teamDetail.ID);
                    newTeamDetail.Status = DTOStatus.Updated;
                    newTeamDetail.Ts = teamDetail.Ts;
                }
                else
                {
                    newTeamDetail = new ManufactureReportTeamDetailDTO();
                    newTeamDetail.Status = DTOStatus.New;
                }
                
                // Codes come from the position in the source list, padded to four digits: the
                // first row gets "0000" and the third gets "0002". idx also advances for rows
                // skipped for lacking a person, so the codes of kept rows can have gaps.
                newTeamDetail.Code = idx.ToString().PadLeft(4, '0');
                idx++;

                // Only stored rows that still have a person count as kept. A stored row whose
                // person was cleared stays out of sourceId and is therefore marked deleted below.
                if (newTeamDetail.ID != null && teamDetail.GetFieldValue("Person.ID") != null && !string.IsNullOrEmpty(teamDetail.GetFieldValue("Person.ID").ToString()))
                {
                    sourceId.Add(newTeamDetail.ID.ToString());
                }

                object personId = teamDetail.GetFieldValue("Person.ID");
                // A row without a person is not added to the target at all, so a new row without a
                // person is simply dropped.
                if (personId != null && !string.IsNullOrEmpty(personId.ToString()))
                {    
                    newTeamDetail.IdPerson = personId;
                    newTeamDetail.Person = personService.FindById(personId);
                    newTeamDetail.DistributionRate = teamDetail.DistributionRate;
                    newTeamDetail.Quantity = teamDetail.Quantity;
                    newTeamDetail.UnQualifiedQuantity = teamDetail.UnQualifiedQuantity;
                    newTeamDetail.IsUseProcessSubUnit = teamDetail.IsUseProcessSubUnit;
                    newTeamDetail.IdProcessSubUnit = teamDetail.IdProcessSubUnit;
                    newTeamDetail.ProcessSubUnitExchangeRate = teamDetail.ProcessSubUnitExchangeRate;
                    newTeamDetail.ProcessSubUnitQuantity = teamDetail.ProcessSubUnitQuantity;
                    newTeamDetail.ProcessSubUnitUnQualifiedQuantity = teamDetail.ProcessSubUnitUnQualifiedQuantity;
                    newTeamDetail.Memo  = teamDetail.Memo;
                    newTeamDetail.LabourTime = teamDetail.LabourTime;
                    newDetail.ManufactureReportTeamDetails.Add(newTeamDetail);

                    newTeamDetail.QualifiedQuantity = teamDetail.QualifiedQuantity;
                    newTeamDetail.InspectionReturnQuantity = teamDetail.InspectionReturnQuantity;
                    newTeamDetail.ScrapQuantity = teamDetail.ScrapQuantity;
                    newTeamDetail.ProcessSubUnitQualifiedQuantity = teamDetail.ProcessSubUnitQualifiedQuantity;
                    newTeamDetail.ProcessSubUnitInspectionReturnQuantity = teamDetail.ProcessSubUnitInspectionReturnQuantity;
                    newTeamDetail.ProcessSubUnitScrapQuantity = teamDetail.ProcessSubUnitScrapQuantity;
                    newTeamDetail.InspectionReturnReason = teamDetail.InspectionReturnReason;
                    // The reason ID is set only when a reason object exists; otherwise the
                    // reloaded or new row keeps its own IdInspectionReturnReason.
                    if (newTeamDetail.InspectionReturnReason != null)
                    {
                        newTeamDetail.IdInspectionReturnReason = newTeamDetail.InspectionReturnReason.ID;
                    }
                    newTeamDetail.MultiInspectionReturnReason = teamDetail.MultiInspectionReturnReason;
                    newTeamDetail.MultiInspectionReturnReasonSelect = teamDetail.MultiInspectionReturnReasonSelect;

                    newTeamDetail.ScrapReason = teamDetail.ScrapReason;
                    if (newTeamDetail.ScrapReason != null)
                    {
                        newTeamDetail.IdScrapReason = newTeamDetail.ScrapReason.ID;
                    }
                    newTeamDetail.MultiScrapReason = teamDetail.MultiScrapReason;
                    newTeamDetail.MultiScrapReasonSelect = teamDetail.MultiScrapReasonSelect;
                }
            }

            if (detail.ID != null && !string.IsNullOrEmpty(detail.ID.ToString()))
            {
                // Each stored ID missing from sourceId is reloaded and appended with Deleted
                // status. For example, if stored rows A and B exist and only A is kept, A ends up
                // updated and B deleted.
                foreach (string deleteItemId in deletelist)
                {
                    if (!sourceId.Contains(deleteItemId))
                    {
                        ManufactureReportTeamDetailDTO deleteDTO = mrBP.FindDetaiManufactureReportTeamDetailDTOId(deleteItemId);
                        deleteDTO.Status = DTOStatus.Deleted;
                        newDetail.ManufactureReportTeamDetails.Add(deleteDTO);
                    }
                }
            }
        }
    }
}
