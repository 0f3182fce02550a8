/*
 * Sets up a planning-rule DTO before it is saved or shown. For a DTO with no ID, `SysncReference`
 * stamps the creation time and fills split, merge, partner, lead-time and voucher-date defaults
 * from the enum service, keyed by the DTO's voucher type code. For a DTO that already has an ID,
 * it replaces each enum reference that carries only an Id with the full enum item. Both paths end
 * by passing the DTO to `SyncReference.SyncDTO`, so that step always sees the adjusted values.
 */
using System;

using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.Query;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Query.Interface;
using Ufida.T.EAP.Privilege.Exceptions;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.Privilege.DTO;


using Ufida.T.SCM.DTO;
using Ufida.T.DI.DTO;
using Ufida.T.OM.DTO;
using Ufida.T.PU.DTO;
using Ufida.T.SM.DTO;
using Ufida.T.ST.DTO;
using Ufida.T.RE.DTO;
using Ufida.T.UA.MP;
using Ufida.T.MP.BE;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;

using Ufida.T.BAP.Base;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.MP.Interface;
using Ufida.T.QM.DTO;
using Ufida.T.QM.Interface;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.BAP.BusinessApplication.Registration;
using Ufida.T.BAP.BusinessApplication.Entity;


namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 需求计划策略ＢＰ
    /// </summary>
    public class MrpTuleBp : BusinessVoucherBpBase<MrpTuleBe, MrpRuleDTO>
    {
        /// <summary>
        /// 根据ID获得实体
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>dto</returns>
        public override MrpRuleDTO FindById(object id)
        {
            // Delegates straight to the base lookup, so this override changes nothing about how a
            // rule is loaded.
            return base.FindById(id);
        }

        /// <summary>
        /// 增加枚举参照处理
        /// </summary>
        public void SysncReference(MrpRuleDTO mrpRuleDTO)
        {
            // The enum service is resolved on every call and cast with `as`, so a provider that is
            // not an `IEnumService` leaves it null, and the first `getEnumValue` or `getEnumItem`
            // call then throws.
            IEnumService enumService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IEnumService;
            // An unsaved DTO is recognised by its ID converting to an empty string: a null ID
            // gives "" and takes the defaulting branch, while any stored key such as 12 gives "12"
            // and takes the refresh branch.
            if (string.IsNullOrEmpty(Convert.ToString(mrpRuleDTO.ID)))
            {
                mrpRuleDTO.CreatedTime = DateTime.Now;
                // Upper-casing lets "pu01" match the "PU01" case. A null `VoucherTypeCode` throws
                // here. A code matching none of the four cases leaves the split, merge and date
                // rules as they came in, and only the creation time and the two flags below are
                // set.
                switch (mrpRuleDTO.VoucherTypeCode.ToUpper())
                {
                    // The PU01 and PU02 cases both switch on purchase lead time and default the
                    // partner to the inventory's default partner. They differ only in which split
                    // and merge enum sets they draw from.
                    case "PU01":
                        mrpRuleDTO.SplitRule = enumService.getEnumValue(@"MrpSplitRule_PurchaseRequisition", @"DepartmentAndRequisitionPerson");
                        mrpRuleDTO.MergeRule = enumService.getEnumValue(@"MrpMergeRule_PurchaseRequisition", @"NoMerge");
                        mrpRuleDTO.SuggestPartnerType = enumService.getEnumValue(@"SuggestPartnerType", @"InventoryDefaultPartner");
                        mrpRuleDTO.IsPurchaseLeadTime = true;
                        mrpRuleDTO.VoucherDateValue = enumService.getEnumValue(@"MRP_PurchaseVoucherDateValue", @"MRP_PurchaseVoucherDateValue_DemandingDate");
                        break;
                    case "PU02":
                        mrpRuleDTO.SplitRule = enumService.getEnumValue(@"MrpSplitRule_PurchaseOrder", @"Partner");
                        mrpRuleDTO.MergeRule = enumService.getEnumValue(@"MrpMergeRule_PurchaseOrder", @"NoMerge");
                        mrpRuleDTO.SuggestPartnerType = enumService.getEnumValue(@"SuggestPartnerType", @"InventoryDefaultPartner");
                        mrpRuleDTO.IsPurchaseLeadTime = true;
                        mrpRuleDTO.VoucherDateValue = enumService.getEnumValue(@"MRP_PurchaseVoucherDateValue", @"MRP_PurchaseVoucherDateValue_DemandingDate");
                        break;
                    // MP05 and OM05 switch on manufacture lead time and substitute results instead
                    // of purchase lead time, and they set no suggested partner type.
                    case "MP05":
                        mrpRuleDTO.SplitRule = enumService.getEnumValue(@"MrpSplitRule_ManufactureOrder", @"DepartmentAndPerson");
                        mrpRuleDTO.MergeRule = enumService.getEnumValue(@"MrpMergeRule_ManufactureOrder", @"NoMerge");
                        mrpRuleDTO.IsManufactureLeadTime = true;
                        mrpRuleDTO.VoucherDateValue = enumService.getEnumValue(@"MRP_PurchaseVoucherDateValue", @"MRP_PurchaseVoucherDateValue_DemandingDate");
                        mrpRuleDTO.IsGetSubstituteResults = true;
                        break;
                    case "OM05":
                        mrpRuleDTO.SplitRule = enumService.getEnumValue(@"MrpSplitRule_OutSourceOrder", @"OutSourcePartner");
                        mrpRuleDTO.MergeRule = enumService.getEnumValue(@"MrpMergeRule_OutSourceOrder", @"NoMerge");
                        mrpRuleDTO.IsManufactureLeadTime = true;
                        mrpRuleDTO.VoucherDateValue = enumService.getEnumValue(@"MRP_PurchaseVoucherDateValue", @"MRP_PurchaseVoucherDateValue_DemandingDate");
                        // Only the OM05 case turns on the rule that a partner may not be empty.
                        mrpRuleDTO.IsPartnerNotAllowNull = true;
                        mrpRuleDTO.IsGetSubstituteResults = true;
                        break;
                }
                // These two flags are cleared for every new DTO, whichever case matched, including
                // a code that matched none.
                mrpRuleDTO.IsPhurchaseLots = false;
                mrpRuleDTO.IsRefetchLevelPrice = false;
            }
            else
            {
                // Each reference is rebuilt only when it exists and has a non-empty Id. A null
                // reference, or one with an empty Id, is left untouched rather than cleared.
                if (mrpRuleDTO.SplitRule != null && !String.IsNullOrEmpty(mrpRuleDTO.SplitRule.Id))
                {
                    mrpRuleDTO.SplitRule = enumService.getEnumItem(mrpRuleDTO.SplitRule.Id);
                }
                if (mrpRuleDTO.MergeRule != null && !String.IsNullOrEmpty(mrpRuleDTO.MergeRule.Id))
                {
                    mrpRuleDTO.MergeRule = enumService.getEnumItem(mrpRuleDTO.MergeRule.Id);
                }
                if (mrpRuleDTO.VoucherDateValue != null && !String.IsNullOrEmpty(mrpRuleDTO.VoucherDateValue.Id))
                {
                    mrpRuleDTO.VoucherDateValue = enumService.getEnumItem(mrpRuleDTO.VoucherDateValue.Id);
                }
            }
            // Runs after both branches, so it receives either the fresh defaults or the refreshed
            // enum items.
            SyncReference syncReference = new SyncReference();
            syncReference.SyncDTO(mrpRuleDTO);
        }
    }
}
