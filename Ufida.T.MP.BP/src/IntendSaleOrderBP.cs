/*
 * Sits between callers and the voucher entity object `Be` for intend sale orders: each lifecycle
 * call (create, update, delete, audit, unaudit, close, open) first runs a private rule check and
 * then passes the DTO on to `Be`. Read methods merge a data-authority condition from
 * `MPAuthHelper` into the caller's OQL before querying, and single-record reads count matching
 * rows to choose which exception to throw. The two `Execute` overloads do not query; they return
 * SQL text with placeholders filled for list screens. `Update` expects the pre-edit voucher stored
 * in the dynamic field `__old_dto__`, and `GetOldDTO` can load such a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.ErrorInfo;
using  Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using    Ufida.T.UA.MP.IntendSaleOrder.FindRelation;
using    Ufida.T.UA.MP.IntendSaleOrder.FindSelection;
using    Ufida.T.UA.MP.IntendSaleOrder.HistoryData;
using    Ufida.T.UA.MP.IntendSaleOrder.UpdateBack;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.UA.MP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.PRT.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.DataStruct;

namespace Ufida.T.MP.BP
{
	using DTO = Ufida.T.EAP.Domains.DTO;
	/// <summary>
	/// Every operation creates its own `NewDTOPersister` or delegates to `Be` or a facade, so the
	/// class keeps no state of its own between calls.
	/// </summary>
	public class IntendSaleOrderBP:BusinessVoucherBpBase<IntendSaleOrder,IntendSaleOrderDTO>, Ufida.T.EAP.Interface.IIntendSaleOrder 
	{

        //写私有方法以替代模块保留的校验预留入口
        private void CheckCreate(IntendSaleOrderDTO dto)
        {
            // Creation only validates the voucher date here; the execution checks below do not
            // apply because a new voucher has no executed details yet.
            ValidateHelper.CheckVoucherDate(dto);
        }
        private void CheckDelete(IntendSaleOrderDTO dto)
        {
            // With an audit process, any non-blank auditor blocks deletion; without one,
            // downstream execution blocks it instead, so exactly one of the two rules applies.
            if(HasAuditProcess)
            {
                if(dto.Auditor!=null && dto.Auditor.Trim().Length>0)
                {
                    throw new BusinessException("MP_UA_00009");
                }
            }else{
                if(IsExecuting(dto))
                {
                    throw new BusinessException("MP_UA_00010");
                }
            }

            // State code "02" blocks deletion in both branches, after the branch-specific check
            // has passed.
            if(dto.VoucherState.Code.Equals("02", StringComparison.OrdinalIgnoreCase))
            {
                throw new BusinessException("MP_UA_00035");
            }
        }
        private void CheckUpdate(IntendSaleOrderDTO dto)
        {
            // Callers pass the stored old copy here, so execution is judged on saved quantities
            // and flags, not on edited ones.
            if(IsExecuting(dto))
            {
                throw new BusinessException("MP_UA_00002");
            }
        }
        public void CheckAudit(IntendSaleOrderDTO dto)
        {
            // This check is public, unlike its neighbours, so outside code can run the audit rule
            // without auditing.
            if(dto.VoucherState.Code.Equals("02",StringComparison.OrdinalIgnoreCase))
            {
                throw new BusinessException("MP_IntendSaleOrder_00006",dto.Code);
            }
        }
        private void CheckUnaudit(IntendSaleOrderDTO dto)
        {
            if(dto.VoucherState.Code.Equals("02",StringComparison.OrdinalIgnoreCase))
            {
                throw new BusinessException("MP_IntendSaleOrder_00007",dto.Code);
            }
            // State is checked before execution, so a voucher that fails both rules reports the
            // state error.
            if (IsExecuting(dto))
            {
                throw new BusinessException("MP_UA_00015");
            }
        }
        private void CheckClose(IntendSaleOrderDTO dto)
        {
            // Closing is refused only from state "00"; every other state code may be closed.
            if(dto.VoucherState.Code.Equals("00",StringComparison.OrdinalIgnoreCase))
            {
                throw new BusinessException("MP_IntendSaleOrder_00008");
            } 
        }
        private void CheckOpen(IntendSaleOrderDTO dto)
        {
            // Opening is the inverse of closing and is allowed only from state "02".
            if(!dto.VoucherState.Code.Equals("02", StringComparison.OrdinalIgnoreCase))
            {
                throw new BusinessException("MP_IntendSaleOrder_00009");
            } 
        }
		public IntendSaleOrderDTO FindByIdWithOutDetail(object id)
		{
        	NewDTOPersister persister = new NewDTOPersister();
            OqlCommand command = new OqlCommand();
            // The ID is first tested against the user's data-authority filter; only an authorised
            // ID is loaded.
            if(IsAuthById(id))
            {
                // StandardLevel 0 is what loads the header without its detail rows.
                command.StandardLevel = 0; 
                return persister.SearchByID(new IntendSaleOrderDTO(), id, command) as IntendSaleOrderDTO;
            }
            else
            {
                // The count below ignores data authority, so a row found here exists but is hidden
                // from this user, while zero rows means it was removed by someone else.
                string condition = typeof(IntendSaleOrderDTO).Name+".ID = '" + id.ToString() + "'";
                if(persister.GetCount(Activator.CreateInstance(typeof(IntendSaleOrderDTO)) as IntendSaleOrderDTO,condition) > 0)
                {
                    throw new BusinessException("MP_UA_00011");
                }
                else
                {
                    throw new BusinessException("BAP_ConcurrencyException");
                }
            }
		}
		// 查询单据，不加载明细数据
        public IntendSaleOrderDTO FindByIdWithOutDetailWithOutAuth(object id)
        {
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand command = new OqlCommand();
            // Same header-only load as above, with no authority test; a missing row is reported as
            // a concurrency conflict rather than returning null.
            command.StandardLevel = 0;
            IntendSaleOrderDTO dto = persister.SearchByID(new IntendSaleOrderDTO(), id, command) as IntendSaleOrderDTO;
            if (dto == null)
            {
                throw new BusinessException("BAP_ConcurrencyException");
            }
            return dto;
        }
        public override IntendSaleOrderDTO GetInstance(object args)
        {
            IntendSaleOrderDTO dto = new IntendSaleOrderDTO();
            // The base instance replaces the object created on the previous line, so all defaults
            // come from the base.
            dto = base.GetInstance(args);
            if(args!=null)
            {
                // The argument's text is treated as a business type code; without an argument the
                // code "61" is used, and both paths also copy the type's ID.
                dto.BusiType = AAInforHelper.GetBusiTypeExt(args.ToString());
                dto.IdbusiType = dto.BusiType.ID;
            }else{ 
                dto.BusiType=AAInforHelper.GetBusiTypeExt("61"); 
                dto.IdbusiType = dto.BusiType.ID;
            }
            // The demanding date starts equal to the voucher date set by the base instance.
            dto.DemandingDate = dto.VoucherDate;
            // The marketing organisation is taken from the current user, both as a reference and
            // as its ID.
            UserDTO user = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
            dto.MarketingOrgan = user.MarketingOrganDTO;
            dto.IdmarketingOrgan = user.IdMarketingOrgan;
            return dto;
        }
        private bool IsExecuting(IntendSaleOrderDTO dto)
        {
            // A null voucher counts as not executing, so `Update` passes its check when
            // `__old_dto__` is absent.
            if (dto == null)
            {
                return false;
            }
            foreach (IntendSaleOrderDetailDTO detail in dto.IntendSaleOrderDetails)
            {
                // Details marked deleted are skipped, so removing an executed line in the same
                // edit no longer blocks it.
                if (detail.Status != DTOStatus.Deleted)
                {
                    // A line counts as executed when either unit's executed quantity is positive
                    // or it has MRP or PRA links; e.g. quantities null and 0 with HasPRA true
                    // still returns true.
                    if (detail.TotalExecutedQuantity > 0 || detail.TotalExecutedQuantity2 > 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (detail.HasMRP || detail.HasPRA)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public override IList FindList(string selectedFields, string whereOql)
        {
            //数据权限
            string dataRowAuth =MPAuthHelper.DataAuth("IntendSaleOrderDTO", "head");
            // The "head" authority condition is merged with the caller's filter; the same pattern
            // repeats in the next two queries.
            whereOql =CommonFunctionHelper. JoinOql(dataRowAuth,whereOql);
            return base.FindList(selectedFields, whereOql);
        }
        public override UFTable FindTable(string selectedFields, string whereOql)
        {
            //数据权限
            string dataRowAuth =MPAuthHelper.DataAuth("IntendSaleOrderDTO", "head");
            whereOql =CommonFunctionHelper. JoinOql(dataRowAuth,whereOql);
            return base.FindTable(selectedFields, whereOql);
        }
        public override UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            //数据权限
            string dataRowAuth = MPAuthHelper.DataAuth("IntendSaleOrderDTO", "head");
            whereOql = CommonFunctionHelper.JoinOql(dataRowAuth, whereOql);
            return base.FindPage(out totalCount, out totalPage, whereOql, currentPage, pageSize, selectedFields, aggregateFields);
        }
        public override UFTable FindDetailPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            //数据权限
            string dataRowAuth =MPAuthHelper.DataAuth("IntendSaleOrderDTO", "detail"); 
            whereOql = CommonFunctionHelper.JoinOql(dataRowAuth, whereOql);
            return (new IntendSaleOrderDetail()).FindPage(out totalCount, out totalPage, whereOql, currentPage, pageSize, selectedFields, aggregateFields);
        }
        public override IntendSaleOrderDTO FindByIdNoAuth(object id)
        {
            // No authority filter is added here, unlike `FindById` below.
            return base.FindByIdNoAuth(id);
        }
        public override IntendSaleOrderDTO FindById(object id)
        {
           
            NewDTOPersister persister = new NewDTOPersister();

            // Same authorise-then-distinguish pattern as `FindByIdWithOutDetail`, but an
            // authorised ID is loaded with details through the base.
            if (IsAuthById(id))
            {
                return base.FindById(id);
            }
            else
            {
                // A null ID becomes an empty quoted value through `?.`, so the count is zero and a
                // concurrency exception follows.
                string condition ="  IntendSaleOrderDTO.ID = '" + id?.ToString() + "'";
                if(persister.GetCount(new IntendSaleOrderDTO(),condition) > 0)
                {
                    throw new BusinessException("MP_UA_00011");
                }
                else
                {
                    throw new BusinessException("BAP_ConcurrencyException");
                }
            }
        }
        public UFTable[] FindForSelection(string headFields, string bodyFields,VoucherTypeDTO voucherType, string whereOql, string headOrderFields, string bodyOrderFields, Dictionary<string, object> dictParam)
        {
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand command = new OqlCommand();

            //根据传入的单据类型和参数得到查询条件
            string findCondition = GetFindCondition(voucherType, dictParam);
            if(!string.IsNullOrEmpty(whereOql))
            {
                whereOql = findCondition + " and " + whereOql;
            }
            else
            {
                whereOql = findCondition;
            }
            whereOql = MPAuthHelper.DataAuth("IntendSaleOrderDTO", "selection") + " and " + whereOql;
            if (string.IsNullOrEmpty(headOrderFields))
            {
                // Default orders sort headers by code and detail rows by header code then line
                // code; supplied order fields get " order by " put in front.
                headOrderFields = " order by Code";
            }
            else
            {
                headOrderFields = " order by " + headOrderFields;
            }
            if(string.IsNullOrEmpty(bodyOrderFields))
            {
                bodyOrderFields = " order by IntendSaleOrderDetailDTO.IntendSaleOrder.Code,IntendSaleOrderDetailDTO.Code";
            }
            else
            {
                bodyOrderFields = " order by " + bodyOrderFields;
            }
            UFTable tableHeadResult = null;
            UFTable tableBodyResult = null;
            command.SelectOql = bodyFields;
            command.WhereOql = whereOql + bodyOrderFields;
            // Details are queried first, and the headers returned are only those owning at least
            // one matching detail.
            tableBodyResult = persister.SearchTable(new IntendSaleOrderDetailDTO(), command);
            if(tableBodyResult != null)
            {
                OqlCommand command2 = new OqlCommand();
                string id = string.Empty;
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                // The list opens with '0' so the IN clause stays valid when no detail matched;
                // rows with header IDs A, A, B give " IntendSaleOrderDTO.ID in ('0','A','B')".
                string whereIDOql = " IntendSaleOrderDTO.ID in ('0'";
                for(int i = 0; i < tableBodyResult.DataTable.Rows.Count;i++)
                {
                    id = tableBodyResult[i]["IdintendSaleOrderDTO"].ToString();
                    // The hashtable removes duplicate header IDs, because one header usually has
                    // several detail rows.
                    if(!h.Contains(id))
                    {
                        h.Add(id,id);
                        whereIDOql += ",'" + id + "'";
                    }
                }
                whereIDOql += ")";
                command2.SelectOql = headFields;
                command2.WhereOql = whereIDOql + headOrderFields;
                tableHeadResult = persister.SearchTable(new IntendSaleOrderDTO(), command2);
            }
            // The array holds the header table first and the detail table second; if the detail
            // query returns null, both entries are null.
            return new UFTable[] { tableHeadResult, tableBodyResult };
        }
        public override UFTable FindDetailTable(string selectedFields, string whereOql)
        {
            return new IntendSaleOrderDetail().FindTable(selectedFields, whereOql);
        }
        public IntendSaleOrderDetailDTO FindDetailById(object detailId)
        {
            return new IntendSaleOrderDetail().FindById(detailId);
        }
        public override IList FindDetailList(string selectedFields, string whereOql)
        {
            IList resultList = new IntendSaleOrderDetail().FindList(selectedFields, whereOql);
            IList<DTO> dtoList = new List<DTO>(); 
            // Inventory references of the loaded details are gathered and passed to
            // `MPComm.FindInventoryUnitPriceList` in one call, and the original detail list is
            // returned.
            foreach(IntendSaleOrderDetailDTO dd in resultList)
            {
                if(dd.Inventory !=null)
                {
                    dtoList.Add(dd.Inventory);
                }
            }
            MPComm.FindInventoryUnitPriceList(dtoList);
            return resultList;
        }
        public IList FindDetailList(string selectedFields, string whereOql,int standandLevel)
        {
            NewDTOPersister  persister=new  NewDTOPersister(); 
            // Unlike the overload above, this uses a caller-chosen StandardLevel, loads detail
            // data, requests distinct rows and applies no authority filter.
            IList resultList = persister.Search(new IntendSaleOrderDetailDTO() ,new OqlCommand(){StandardLevel=standandLevel , SelectOql = selectedFields, WhereOql = whereOql, WithDetailData = true ,Distinct = true}); 
            IList<DTO> dtoList = new List<DTO>();   
            foreach(IntendSaleOrderDetailDTO dd in resultList)
            {
                    // Whole detail DTOs, not only inventories, are passed to the inventory
                    // reference sync below.
                    dtoList.Add(dd);
            }
            MPComm.SyncReferencePropertiesForInventory(dtoList);
            return resultList;
        } 
        public void SyncReferenceProperty(IList<DTO> dtoList)
        {
            AbstractSyncReference syncProperty = new IntendSaleOrderSysncReference();
            syncProperty.SyncReferenceProperty(dtoList);
        }
        public UFTable FindByRelation(object sourceVoucherId, VoucherTypeDTO sourceVoucherType, string selectedFields, string orderFields, int relationPosition)
        {
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand command = new OqlCommand();
            string whereOql = " 1=1 ";
            // The " 1=1 " start is replaced by the facade's condition for the source voucher, and
            // the "selection" authority condition is put in front.
            whereOql = FindRelationFacade.GetFindCondition(sourceVoucherId, sourceVoucherType);
            whereOql = MPAuthHelper.DataAuth("IntendSaleOrderDTO", "selection") + " and " + whereOql;
            // The ORDER BY is appended to the where text because the command has no separate order
            // field.
            whereOql += " ORDER BY IntendSaleOrder.code,IntendSaleOrderDetailDTO.code";
            command.SelectOql = selectedFields;
            command.WhereOql = whereOql;
            return persister.SearchTable(new IntendSaleOrderDetailDTO(), command); 
        }
        public string GetFindCondition(VoucherTypeDTO voucherType, Dictionary<string, object> dictParam)
        {
            return FindSelectionFacade.GetFindCondition(voucherType, dictParam);
        }
        public bool IsAuthById(object id)
        {
            NewDTOPersister persister = new NewDTOPersister();
            // The ID test is appended after the "voucher" authority condition, so the count is
            // positive only for an existing row visible to the current user.
            string condition = " And IntendSaleOrderDTO.ID = '" + id?.ToString() + "'";
            condition = MPAuthHelper.DataAuth("IntendSaleOrderDTO", "voucher") + condition;
            return persister.GetCount(new IntendSaleOrderDTO(), condition) > 0 ;
        }
        public override IntendSaleOrderDTO Copy(IntendSaleOrderDTO dto)
        {
			IntendSaleOrderDTO newDto=new IntendSaleOrderDTO();
			// The base copy replaces the object created on the previous line; later steps clear
			// data that must not carry into a new voucher.
			newDto=base.Copy(dto);
            newDto.IsModifiedCode = false;
            // Disabled department and project references are dropped so the copy holds no disabled
            // archives.
            if (newDto.Department != null && newDto.Department.Disabled)
            {
                newDto.Department = null;
                newDto.Iddepartment = null;
            }
            if (newDto.Project != null && newDto.Project.Disabled)
            {
                newDto.Project = null;
                newDto.Idproject = null;
            }
            UserDTO user = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
            newDto.MarketingOrgan = user.MarketingOrganDTO;
            newDto.IdmarketingOrgan = user.IdMarketingOrgan;
            //初始化单据编码
            newDto.Code = string.Empty; 
            // Code is emptied first so `VoucherCodeHelper` assigns a new number for this voucher
            // type instead of reusing the source code.
            VoucherCodeHelper.SetVoucherCode(this.Be.VoucherTypeCode,newDto);
            #region 子表公共部分
            int detailSize = newDto.IntendSaleOrderDetails.Count;
            for(int i=0;i<detailSize;i++)
            {
                 IntendSaleOrderDetailDTO tempDetail=newDto.IntendSaleOrderDetails[i] ;
                // Each line is relinked to the new header, marked new, and has its execution
                // totals, counts and MRP/PRA flags reset, so `IsExecuting` returns false for the
                // copy.
                tempDetail.IdintendSaleOrderDTO = newDto.ID;
                tempDetail.Status = DTOStatus.New;
                tempDetail.TotalManufactureQuantity = null;
                tempDetail.TotalManufactureQuantity2 = null;
                tempDetail.TotalPurchaseQuantity = null;
                tempDetail.TotalPurchaseQuantity2 = null;
                tempDetail.TotalExecutedQuantity = null;
                tempDetail.TotalExecutedQuantity2 = null;
                tempDetail.TotalMRPCount = 0;
                tempDetail.TotalPRACount = 0;
                tempDetail.HasMRP = false;
                tempDetail.HasPRA = false;

                // A line with disabled inventory is removed; decreasing both `detailSize` and `i`
                // makes the next pass read the line that moved into this slot. With three lines
                // and the second disabled, i goes 1→0→1 and the former third line is checked.
                if (tempDetail.Inventory != null && tempDetail.Inventory.Disabled)
                {
                    tempDetail.Inventory = null;
                    tempDetail.Idinventory = null;
                    newDto.IntendSaleOrderDetails.Remove(tempDetail);
                    detailSize = detailSize - 1;
                    i = i - 1;
                    continue;
                }
                if (tempDetail.Project != null && tempDetail.Project.Disabled)
                {
                    tempDetail.Project = null;
                    tempDetail.Idproject = null;
                }
                if (tempDetail.Bom != null && tempDetail.Bom.Disabled)
                {
                    tempDetail.Bom = null;
                    tempDetail.Idbom = null;
                }
            }
			#endregion
			//打印次数归零
			newDto.PrintCount=0;
            return newDto;
        }
        public override void Create(IntendSaleOrderDTO dto)
        {
            // References are synced and the barcode set before validation, so the check sees the
            // voucher as it will be saved.
            SyncReferenceHelper.SyncReferenceProperty(dto, null);
            //单据二维码赋值
            MPComm.SetBarCodeInfo(dto, "MP01");
            CheckCreate(dto);
            base.Be.Create(dto);
        }
        public override void Delete(IntendSaleOrderDTO dto)
        {
            CheckDelete(dto);
            base.Be.Delete(dto);
        }
        public override void Update(IntendSaleOrderDTO dto)
        {
            // The pre-edit voucher is read from the dynamic field; if it is missing, the cast
            // gives null and the execution check passes.
            IntendSaleOrderDTO oldDto = dto.GetDynamicFieldValue("__old_dto__") as IntendSaleOrderDTO;
            SyncReferenceHelper.SyncReferenceProperty(dto, null);
            //单据二维码赋值
            MPComm.SetBarCodeInfo(dto, "MP01");
            // The date check runs on the edited voucher while the execution check runs on the
            // stored old one.
            ValidateHelper.CheckVoucherDate(dto);
            CheckUpdate(oldDto);
            base.Be.Update(dto);
        }
        public override void Audit(IntendSaleOrderDTO dto)
        {
            CheckAudit(dto);
            base.Be.Audit(dto);
        }
        public override void Unaudit(IntendSaleOrderDTO dto)
        {
            CheckUnaudit(dto);
            base.Be.Unaudit(dto);
        }
        public override void Close(IntendSaleOrderDTO dto)
        {
            CheckClose(dto);
            base.Be.Close(dto);
        }
        public override void Open(IntendSaleOrderDTO dto)
        {
            CheckOpen(dto);
            base.Be.Open(dto);
        }
        /// <summary>
        /// Unlike `CheckUpdate`, this tests the voucher passed in, not the stored copy.
        /// </summary>
        public override void ValidateUpdate(IntendSaleOrderDTO dto)
        {
            //看单据是否已执行，
            //已执行则抛出相应异常
            if(IsExecuting(dto))
            {
                throw new BusinessException("MP_UA_00002");
            }
        }
        public IntendSaleOrderDTO DistillHistoryData(IntendSaleOrderDTO dto, Dictionary<string, object> dictParam)
        {
            return HistoryDataFacade.Distill(dto, dictParam);
        }
        public void UpdateBack(DTO newDto, DTO oldDto, string operationType)
        {
             UpdateBackFacade.UpdateBack(newDto, oldDto, operationType);
        }
        public void UpdateBackDetail(IntendSaleOrderDetailDTO dto)
        {
            NewDTOPersister persister = new NewDTOPersister();
            // The MRP and PRA flags follow their link counts: zero clears a flag, any other value
            // sets it, so `IsExecuting` can rely on the flags alone.
            if(dto.TotalMRPCount == 0)
            {
                dto.HasMRP = false;
            }
            else
            {
                dto.HasMRP = true ;
            }
            if(dto.TotalPRACount == 0)
            {
                dto.HasPRA = false;
            }
            else
            {
                dto.HasPRA = true ;
            }
            // Executed quantity is manufactured plus purchased, treating null as zero; manufacture
            // 5 and purchase null give 5.
            dto.TotalExecutedQuantity = dto.TotalManufactureQuantity.GetValueOrDefault() + dto.TotalPurchaseQuantity.GetValueOrDefault();
            dto.TotalExecutedQuantity2 = dto.TotalManufactureQuantity2.GetValueOrDefault() + dto.TotalPurchaseQuantity2.GetValueOrDefault();
            // If both parts are null the total is reset to null instead of 0, so it still reads as
            // never executed; the same applies to the second unit.
            if(dto.TotalPurchaseQuantity == null && dto.TotalManufactureQuantity == null)
            {
                dto.TotalExecutedQuantity = null;
            }
            if(dto.TotalPurchaseQuantity2 == null && dto.TotalManufactureQuantity2 == null)
            {
                dto.TotalExecutedQuantity2 = null;
            }
            // Only this detail row is written; the header is not saved.
            persister.Update(dto);
        }
        public IntendSaleOrderDTO GetOldDTO(IntendSaleOrderDTO dto)
        {
            // The base `FindById` is called, so this load skips the authority test of the override
            // above.
            IntendSaleOrderDTO oldDto = base.FindById(dto.ID);
            if(oldDto == null)
            {
                 throw new BusinessException("UA_Common_Biz_Voucher_006");
            }
            // The caller's timestamp is copied onto the loaded row, so later saves compare against
            // the version the caller edited.
            oldDto.Ts = dto.Ts; 
            return oldDto;
        }

        public ToBeAuditResult Execute(ToBeAuditQuery info)
        {
            // The ToLower'd audit name, used as the module ID in the link, also fills the `{code}`
            // placeholders for the voucher type name and business code.
            string url = "BAPView/Voucher.aspx?sysId=mp&mId=" + info.ToBeAuditName.ToLower() + "&pId=voucherView";
            string mainTable = "MP_IntendSaleOrder";
            // Only vouchers in state '181' are listed as waiting for audit.
            string whereCase = string.Format(" voucherstate='{0}'", "181");

            //部门权限
            string authDept = MPAuthHelper.GetRowAuthByArchiveName("DepartmentDTO");
            if (!string.IsNullOrEmpty(authDept))
            {
                // Rows with no department or no maker user are kept; otherwise the ID must be
                // among the authorised IDs.
                whereCase += "and (AA_Department.ID is null or AA_Department.ID in (" + authDept + "))";
            }
            //人员权限
            string authUser = MPAuthHelper.GetRowAuthByArchiveName("UserDTO");
            if (!string.IsNullOrEmpty(authUser))
            {
                whereCase += "and (EAP_User.ID is null or EAP_User.ID in (" + authUser + "))";
            }

            ToBeAuditResult res = new ToBeAuditResult();
            var sql = @"SELECT {mainTable}.id AS id, 
                                   (SELECT name FROM SM_VoucherType WHERE code='{code}') AS vouchertypename,
                                   {mainTable}.code AS code,                                                                   
                                   {mainTable}.voucherdate AS voucherdate,
                                   AA_Department.name AS departmentname,
                                   null as PartnerName,
                                   {mainTable}.maker AS MakerName,
                                   '{requestUrl}' AS requesturl, 
                                   '{code}' AS busicode ";

            // The business type name column is added only when the Manufacture or OutSource
            // function is enabled.
            if (BusinessContext.Current.AccountInfo.IsFunctionEnable("Manufacture") || BusinessContext.Current.AccountInfo.IsFunctionEnable("OutSource"))
            {
                sql += ",AA_BusiType.name AS busitypename ";
            }

            var fromSql = @" 
                             FROM 
                                {mainTable}
                             LEFT JOIN AA_BusiType ON {mainTable}.idbusitype = AA_BusiType.id
                             LEFT JOIN AA_Department  ON {mainTable}.iddepartment = AA_Department.id
                             LEFT Join EAP_User on {mainTable}.makerId=EAP_User.id
                             WHERE {whereOql}";
            var realSql = sql + fromSql;
            // One chain of replacements fills the table name, type code, link and where clause, so
            // the returned text is ready SQL and nothing is run here.
            res.DataRecordSql = realSql.Replace("{mainTable}", mainTable).Replace("{code}", info.ToBeAuditName).Replace("{requestUrl}", url).Replace("{whereOql}", whereCase);
            return res;
        }

        public VoucherQueryResult Execute(VoucherQueryContext context)
        {
            VoucherQueryResult res = new VoucherQueryResult();
            string url = "BAPView/Voucher.aspx?sysId=mp&mId=" + context.VoucherTypeCode.ToLower() + "&pId=voucherView";
            string mainTable = "MP_IntendSaleOrder";
            var sql = @"SELECT 
                            {mainTable}.id AS id, 
                            (SELECT name FROM SM_VoucherType where code='{code}' ) AS vouchertypename, 
                            AA_BusiType.name AS busitypename,
                            {mainTable}.code AS code,                                                        
                            {mainTable}.voucherdate AS voucherdate,
                            AA_Department.name AS departmentname,
                            null as partnername,
                            null as personName,
                            {mainTable}.maker AS MakerName,
                            '{requestUrl}' AS requesturl, 
                            '{code}' AS busicode    
                            ";
            // Here the column is always present but becomes null when neither function is enabled,
            // so the result keeps a fixed set of columns.
            if (!(BusinessContext.Current.AccountInfo.IsFunctionEnable("Manufacture") || BusinessContext.Current.AccountInfo.IsFunctionEnable("OutSource")))
            {
                sql = sql.Replace("AA_BusiType.name", "null");
            }
            var fromSql = @" FROM 
                             {mainTable}
                           LEFT JOIN AA_BusiType  on {mainTable}.idbusitype = AA_BusiType.id
                           LEFT JOIN AA_Department on {mainTable}.iddepartment = AA_Department.id
                           LEFT Join EAP_User on {mainTable}.makerId=EAP_User.id
                           WHERE {whereOql}";
            sql += fromSql;
            #region
            string whereCase = " 1=1 ";
            if (!string.IsNullOrEmpty(context.SearchEntity.VoucherCode))
            {
                // Code and maker filters are substring matches, and single quotes in the entry are
                // doubled before being placed in the literal.
                whereCase += " AND {mainTable}.code like '%" + context.SearchEntity.VoucherCode.Replace("'", "''") + "%'";
            }

            if (!string.IsNullOrEmpty(context.SearchEntity.VoucherDate[0]))
            {
                whereCase = whereCase + " AND {mainTable}.voucherDate >= " + TPDateTime.ToSQL(TPDateTime.ToDateTime(context.SearchEntity.VoucherDate[0]));
            }
            if (!string.IsNullOrEmpty(context.SearchEntity.VoucherDate[1]))
            {
                DateTime date = TPDateTime.ToDateTime(context.SearchEntity.VoucherDate[1]);
                // The end date has 23:59:59 added so vouchers made during the whole last day are
                // included.
                whereCase = whereCase + " AND {mainTable}.voucherDate <= " + TPDateTime.ToSQL(date.AddHours(23).AddMinutes(59).AddSeconds(59));
            }
            if (!string.IsNullOrEmpty(context.SearchEntity.Department))
            {
                // An explicit department list replaces the department authority rule; the
                // authority rule applies only when no department was chosen.
                whereCase = whereCase + " AND AA_Department.id in (" +  ToIdList(context.SearchEntity.Department) + ")";
            }
			else  
			 {
				//部门权限
				string department = MPAuthHelper.GetRowAuthByArchiveName("DepartmentDTO");
				if (!string.IsNullOrEmpty(department))
				{
					whereCase += "and (AA_Department.ID is null or AA_Department.ID in (" + department + "))";
				} 
			 } 
            if (!string.IsNullOrEmpty(context.SearchEntity.Maker))
            {
                whereCase = whereCase + " AND {mainTable}.maker like '%" + context.SearchEntity.Maker.Replace("'", "''") + "%'";
            }

            if (!string.IsNullOrWhiteSpace(context.SearchEntity.VoucherState))
            {
                // Voucher states, like departments, pass through `ToIdList`, so only integer
                // values reach the IN list.
                whereCase += " and {mainTable}.VoucherState in ( " + ToIdList(context.SearchEntity.VoucherState) + " ) ";
            }

            //人员权限
            string authUser = MPAuthHelper.GetRowAuthByArchiveName("UserDTO");
            if (!string.IsNullOrEmpty(authUser))
            {
                whereCase += "and (EAP_User.ID is null or EAP_User.ID in (" + authUser + "))";
            }
            #endregion
            // `{mainTable}` in the where text is filled first; it is then placed into
            // `{whereOql}`, which comes after the table-name replacement in the chain below.
            whereCase = whereCase.Replace("{mainTable}", mainTable);
            #region
            res.DataRecordSql = sql.Replace("{mainTable}", mainTable).Replace("{requestUrl}", url).Replace("{code}", context.VoucherTypeCode).Replace("{whereOql}", whereCase);

            #endregion

            return res;
        }

        private static string ToIdList(string values)
        {
            List<string> ids = new List<string>();
            // Each comma-separated part is trimmed, and surrounding single quotes are removed
            // before parsing and remembered.
            foreach (string part in values.Split(','))
            {
                string item = part.Trim();
                bool quoted = item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'';
                if (quoted)
                {
                    item = item.Substring(1, item.Length - 2).Trim();
                }
                long value;
                // Parts that do not parse as a 64-bit integer are dropped; kept values are written
                // back in invariant form, e.g. " 12, '7', x " gives "12,'7'".
                if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    string text = value.ToString(CultureInfo.InvariantCulture);
                    ids.Add(quoted ? "'" + text + "'" : text);
                }
            }
            // An empty result yields "NULL", so "in (NULL)" matches no rows instead of leaving the
            // SQL invalid.
            return ids.Count > 0 ? string.Join(",", ids) : "NULL";
        }
    }

}
