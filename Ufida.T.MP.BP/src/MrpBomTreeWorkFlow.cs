/*
 * Runs the MRP steps for a plan calculated from the BOM tree. Each step is an override that the
 * base algorithm calls, and all of them work on the shared mrpPraVoucher, option and sourceType.
 * Creating the voucher fills in missing BOMs and saves the header and lines. Later steps build
 * inventory lines from BOM relations, query and distribute available quantity, and generate
 * results and suggestions through helper classes. After creation, user-defined fields on the saved
 * suggestions are refreshed page by page. RollBack restores the upstream vouchers and deletes the
 * voucher's rows from the relation, trace, suggestion, detail and header tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Voucher;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.PBC.DTO;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.DI.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.Process.Base;
using Ufida.T.Process.Base.domain;
using Ufida.T.Process.Base.Protocol;
using Ufida.T.Process.Base.domain.MRP.Algorithm;

namespace Ufida.T.MP.BP
{
    public class MrpBomTreeWorkFlow : AbstractMrpPraAlgorithm
    {
        public MrpBomTreeWorkFlow(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option, SourceTypeEnum sourceType)
            : base(mrpPraVoucher, option, sourceType)
        {

        }

        protected override void CheckCreate()
        {

        }
        /// <summary>
        /// mrpPraVoucher must be an MRPDTO here, since the cast result is used without a null
        /// check.
        /// </summary>
        protected override void CreateVoucher()
        {
            MrpVoucherBp mrpVoucherBp = new MrpVoucherBp();
            MRPDTO mrpDTO = mrpPraVoucher as MRPDTO;
            // Only when this option is on are lines with no BOM given the default BOM of their
            // inventory.
            if (option.IsCalculateNullBomByDefaultBom)
            {
                GetBomByInventoryAndMustInputFreeitemProcessor processor = new Process.Base.GetBomByInventoryAndMustInputFreeitemProcessor();
                //克隆的时候本属性为null,这个时候要整理属性为最明细值
                mrpDTO.SetFieldValue("__NotClone", true);
                // The __NotClone flag is set just around this sync and cleared right after it.
                SyncReferenceHelper.SyncReferenceProperty(mrpDTO, null);
                mrpDTO.SetFieldValue("__NotClone", null);
                Ufida.T.Process.Base.Request request = new Ufida.T.Process.Base.Request();
                // One request is reused; its "dto" entry is overwritten for each line that lacks a
                // BOM.
                foreach (MRPDetailDTO mrpDetailDTO in mrpDTO.MRPDetails)
                {
                    if (string.IsNullOrEmpty(Convert.ToString(mrpDetailDTO.Idbom)))
                    {
                        request.Param["dto"] = mrpDetailDTO;
                        BOMDTO defaultBom = (processor.Execute(request).Result as BOMDTO);
                        // A missing or disabled default BOM leaves the line without one.
                        if (defaultBom != null && !defaultBom.Disabled)
                        {
                            mrpDetailDTO.Bom = defaultBom;
                            mrpDetailDTO.Idbom = defaultBom.ID;
                        }
                    }
                }
                processor = null;
            }
            mrpVoucherBp.Create(mrpDTO);
            // The details are dropped from memory once saved; RollBack reloads the fields it needs
            // from the database.
            mrpDTO.MRPDetails.Clear();
            mrpPraVoucher = mrpDTO;
        }

        protected override void Distribute()
        {
            IAvailableQualityDistributor factory = AvailableQualityDistributorFactory.GetInstance(mrpPraVoucher, option);
            factory.Distribute();
        }

        protected override void GenerateInventoryLines()
        {
            // from bomtree
            BomRelationGenrate generate = new BomRelationGenrate();
            Ufida.T.Process.Base.Request request = new Process.Base.Request();
            // BOM relations are generated for the voucher's saved ID before the inventory line
            // generator runs, so CreateVoucher must already have stored the voucher.
            request.Param["idVoucherDTO"] = mrpPraVoucher.ID;
            request.Param["voucherTypeCode"] = "MRP05";
            generate.Execute(request);
            AbstractInventoryLineGenerator generator = AbstractInventoryLineGenerator.GetInventoryLineGenerator(mrpPraVoucher, option, sourceType);
            generator.GenerateInventoryLines();
            // The two extra passes run only when phantom BOM items are in use, and each takes a
            // new request so no parameter from the earlier one carries over.
            if (SCMOption.HaveUsedPhantom())
            {
                request = new Request();
                BOMChildNoVirtualGenrate virtualGenerate = new BOMChildNoVirtualGenrate();
                virtualGenerate.Execute(request);
                request = new Request();
                request.Param["idUser"] = option.IdUser;
                request.Param["voucherTypeID"] = "50052";
                BOMChildNoVirtualForMRPVoucherGenrate virtualForPlanGenerate = new BOMChildNoVirtualForMRPVoucherGenrate();
                virtualForPlanGenerate.Execute(request);
            }
        }

        protected override void GenerateResults()
        {
            MrpResultFromBomItemGenerator generator = new MrpResultFromBomItemGenerator(mrpPraVoucher, sourceType, option);
            generator.Generate();
        }
        protected override void GenerateSuggestion()
        {
            MrpGenerateSuggestion generator = new MrpGenerateSuggestion(mrpPraVoucher, option);
            generator.Generate();
        }
        protected override void QueryAq()
        {
            // Available quantity is queried for every source; only sale order sources also get the
            // BOM-based deduction.
            AvialableQualityQueryFactory.Create(option).Query(option);
            if (sourceType == SourceTypeEnum.SaleOrder)
            {
                BomDeductAq generator = new BomDeductAq(mrpPraVoucher, option);
                generator.GetDeductAq();
            }
        }
        protected override void UpdateBackByCreate()
        {
            // Commits the work of the earlier steps before this post-processing, and each page
            // below is then committed on its own.
            Ufida.T.EAP.Aop.Util.ServiceMethodResvol.UserCtrlCommitTrans();
            List<string> userDefineFields = GetUserDefineFields();
            // There is nothing to update when none of the three suggestion tables shows a
            // user-defined field.
            if (userDefineFields.Count < 1)
            {
                return;
            }
            MrpVoucherBp mrpVoucherBp = new MrpVoucherBp();
            int page = 0;
            MrpSuggestVoucherBp mrpSuggestVoucherBp = new MrpSuggestVoucherBp();
            // The lowest suggestion ID for this voucher anchors the paging; no row means there is
            // nothing to update.
            UFTable ufTable = mrpSuggestVoucherBp.FindTable("min(ID) as min_ID", "idMRPDTO =" + mrpPraVoucher.ID);
            if (ufTable == null || ufTable.DataTable == null || ufTable.DataTable.Rows == null || ufTable.DataTable.Rows.Count < 1)
            {
                return;
            }
            MRPDTO mrpDTO = mrpPraVoucher as MRPDTO;

            //下面的分页是考虑当维度粒度较大时候的内存溢出
            int minId = 0;
            // An unparsable value leaves minId at 0.
            int.TryParse(Convert.ToString(ufTable.DataTable.Rows[0]["min_ID"]), out minId);
            while (true)
            {
                // Each page covers an inclusive ID window 20000 wide, e.g. with minId 500, page 0
                // reads 500 to 20500 and page 1 reads 20500 to 40500; the loop ends at the first
                // window that returns no rows.
                string fromId = Convert.ToString(minId + (page * 20000));
                string toId = Convert.ToString(minId + ((page + 1) * 20000));
                System.Collections.IList iList = mrpSuggestVoucherBp.FindListWithLevel("ID,Code,TS,idbomchild,SuggestionType"
                    + ",IdsourceVoucherType,IDBom,SourceVoucherDetailId", " id>=" + fromId + " and id <=" + toId + " and idMRPDTO =" + mrpPraVoucher.ID, 2);
                if (iList == null || iList.Count < 1)
                {
                    break;
                }
                // Each page replaces the voucher's suggestion list, so only one window is held at
                // a time.
                mrpDTO.MRPSuggestions = iList.Cast<MRPSuggestionDTO>().ToList();
                mrpDTO.SetFieldValue("__NotClone", true);
                SyncReferenceHelper.SyncReferenceProperty(mrpDTO, null); // 克隆的时候本属性为null,这个时候要整理属性为最明细值
                mrpDTO.SetFieldValue("__NotClone", null);
                // 最后处理建议量（用户自定义在此处理，然后更新）
                SetSuggestDtoUserDefineProcessor processor = new Process.Base.SetSuggestDtoUserDefineProcessor();
                Ufida.T.Process.Base.Request request = new Process.Base.Request();
                request.Param["dtos"] = mrpDTO.MRPSuggestions;
                // The processor sets the user-defined values on this page's DTOs, and UpdateDto
                // then writes back only those fields.
                processor.Execute(request);
                NewDTOPersister dtoPersister = new NewDTOPersister();
                mrpSuggestVoucherBp.UpdateDto(mrpDTO.MRPSuggestions.ToList(), userDefineFields);
                Ufida.T.EAP.Aop.Util.ServiceMethodResvol.UserCtrlCommitTrans();
                iList = null;
                page++;
            }
        }
        /// <summary>
        /// Merges the three lists in PU, MP, OM order, trimming each name and keeping only its
        /// first occurrence.
        /// </summary>
        private List<string> GetUserDefineFields()
        {
            List<string> lstUserDefine = new List<string>();
            List<string> puJudgeCondition = GetUserDefineFields("MRP10", "MrpDetails_SuggestionPU");
            List<string> mpJudgeCondition = GetUserDefineFields("MRP15", "MrpDetails_SuggestionMP");
            List<string> omJudgeCondition = GetUserDefineFields("MRP20", "MrpDetails_SuggestionOM");
            foreach (string userField in puJudgeCondition)
            {
                if (!lstUserDefine.Contains(userField.Trim()))
                {
                    lstUserDefine.Add(userField.Trim());
                }
            }
            foreach (string userField in mpJudgeCondition)
            {
                if (!lstUserDefine.Contains(userField.Trim()))
                {
                    lstUserDefine.Add(userField.Trim());
                }
            }
            foreach (string userField in omJudgeCondition)
            {
                if (!lstUserDefine.Contains(userField.Trim()))
                {
                    lstUserDefine.Add(userField.Trim());
                }
            }
            return lstUserDefine;
        }
        private List<string> GetUserDefineFields(string voucherName, string voucherTableName)
        {
            List<string> lstUserDefine = new List<string>();
            TableInfo info = (ServiceFactory.getService() as IVoucherService).GetTableInfo(voucherName, voucherTableName);
            // Missing table info gives an empty list for that voucher.
            if (info != null)
            {
                foreach (TableColumnInfo tableColumn in info.Columns)
                {
                    // A column counts when its name has no underscore, it is shown as a system
                    // field and its field name contains "userdef", matched case-sensitively.
                    if (tableColumn.Name.LastIndexOf("_") < 0 && tableColumn.ShowSysField && tableColumn.FieldName.LastIndexOf("userdef") >= 0)
                    {
                        lstUserDefine.Add(tableColumn.FieldName);
                    }
                }
            }
            return lstUserDefine;
        }

        protected override void RollBack()
        {
            MrpVoucherBp mrpVoucherBp = new MrpVoucherBp();
            MRPDTO mrpDTO = mrpPraVoucher as MRPDTO;
            // Rolls back the open transaction first, so the run's uncommitted work is discarded
            // before the cleanup below.
            Ufida.T.EAP.Aop.Util.ServiceMethodResvol.UserCtrlRollBackTrans();
            string id = Convert.ToString(mrpPraVoucher.ID);
            // An empty ID becomes 0 so the SQL below is still well formed.
            if (string.IsNullOrEmpty(id))
            {
                id = "0";
            }
            // Reloads only the source fields of the details that CreateVoucher cleared, so the
            // "Delete" update of upstream vouchers has the lines' sources to work on.
            System.Collections.IList iList = mrpVoucherBp.FindDetailList("SourceVoucherDetailId,SourceVoucherId,IdsourceVoucherType"
                , "idMRPDTO ="+id);
            if (iList != null && iList.Count > 0)
            {
                mrpDTO.MRPDetails = iList.Cast<MRPDetailDTO>().ToList();
            }
            mrpVoucherBp.UpdateUpstreamVoucherBack(mrpDTO, "Delete");
            // Child rows go first: relation and trace rows are found through the suggestions, so
            // they must be deleted before the suggestions, and the lines before the header.
            string sql = @"DELETE FROM dbo.MP_Mrp_SuggestionSourceRelation WHERE IDSuggestion IN (
	                              SELECT id FROM dbo.MP_MRP_Suggestion WHERE idMRPDTO={0}
                           )

                            DELETE FROM dbo.MP_Mrp_SuggestionSourceTrace WHERE IDSuggestion IN (
	                            SELECT id FROM dbo.MP_MRP_Suggestion WHERE idMRPDTO={0}
                            )

                            DELETE FROM dbo.MP_MRP_Suggestion WHERE idMRPDTO={0}

                            DELETE FROM dbo.MP_MRP_b WHERE idMRPDTO={0}

                            DELETE FROM MP_MRP WHERE id={0}";
            DBSessionFactory.getDBSession().execute(string.Format(sql, id));

            // The deletion is committed here.
            Ufida.T.EAP.Aop.Util.ServiceMethodResvol.UserCtrlCommitTrans();
        }
    }
}
