/*
 * Runs the replenishment priority level page and the Ajax calls its client script makes. Page_Load
 * sets resource text, turns off caching and builds the "ReplenishmentPriorityLevelTable" grid. It
 * binds client event handler names to that grid and filters the customer, store and warehouse
 * lookups by the user's row permissions. It makes the grid read-only when operation rights are
 * missing. The Ajax methods then read all rows, look up a store's warehouse, check, register and
 * clear the mutexes for this function, and save edits. Save sorts rows by status and deletes, then
 * updates, then creates.
 */
using System;
using System.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.UIP;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.WebController;
using Ufida.T.Enums;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains.Meta;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Util.Lang;
using Ufida.T.SM.UIP.Base;
using Ufida.T.SM.DTO;
using Ufida.T.DI.DTO.RRA;
using System.Collections.Generic;
using System.Collections;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Msg;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.Msg.UI;
using Ufida.T.DI.UIP.RRA;
using Ufida.T.UIP.Util;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
    /// <summary>
    /// AjaxNamespace sets the client-side namespace through which script calls the AjaxMethod
    /// members below.
    /// </summary>
    [AjaxNamespace("PriorityLevel")]
    public class PriorityLevel : PageAspx
    {
        private readonly HtmlGenericControl divGrid = new HtmlGenericControl("div") { ID = "divGrid" };
        private readonly Label lblInstructioncontent = new Label() { ID = "lblInstructioncontent" };
        private readonly Button btnOK = new Button() { ID = "btnOK", CssClass = "btn_normal", TabIndex = 2001, AccessKey = "S", OnClientClick = "clickOK();return false;" };
        private readonly Button btnCancel = new Button() { ID = "btnCancel", CssClass = "btn_normal", TabIndex = 2002, AccessKey = "C", OnClientClick = "clickCancel();return false;" };

        /// <summary>
        /// Created and configured in Page_Load. Its AfterLoadTableInfo event later resizes the
        /// grid.
        /// </summary>
        private Ufida.T.EAP.WebController.GridHelper gh;
        private string rootName = string.Empty;
        /// <summary>
        /// Public field, filled in Page_Load from the application path plus the theme's help image
        /// path.
        /// </summary>
        public string helpImgUrl = string.Empty;

        protected override void Page_PreLoad()
        {
            divGrid.AddStyle("height:100%;");

            this.AddControls(divGrid);
            this.AddControls(lblInstructioncontent);
            this.AddControls(btnOK);
            this.AddControls(btnCancel);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            //文案
            lblInstructioncontent.Text = ResourceHelper.GetResourceValue("DI","DI0001049");

            // Registers this type with AjaxPro so that its AjaxMethod members can be called from
            // client script.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(PriorityLevel));
            Ufida.T.UIP.SystemManager.RegisterDecimalDigit(Page);//注册金额小数点
            ((Ufida.T.EAP.UIP.Base.BasePage)new Ufida.T.SM.UIP.Base.BasePage()).RegCtlCss(this);

            // Several no-cache settings and headers together make browsers and proxies fetch the
            // page again instead of reusing a stored copy.
            Context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Expires = 0;
            Response.Cache.SetNoStore();
            Response.AppendHeader("Pragma", "no-cache");
            helpImgUrl = Request.ApplicationPath + "App_Themes/Ufida/images/help.png";

            // 加载资源
            object obj = GetGlobalResourceObject("DI", "DI0001025");

            // When the resource is missing, the button keeps whatever text it already had.
            if (obj != null)
            {
                this.btnOK.Text = obj.ToString();
            }

            // The tooltip adds the shortcut text, which matches the button's AccessKey "S".
            btnOK.ToolTip = btnOK.Text + "(Alt+S)";

            object objc = GetGlobalResourceObject("DI", "DI0001026");

            if (objc != null)
            {
                this.btnCancel.Text = objc.ToString();
            }

            btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";

            Response.Cache.SetNoStore();
            // This one service object serves all three GetRowAuth lookups below.
            IHoldRowAuthService holdRowAuthService = ServiceFactory.getService() as IHoldRowAuthService;
            UserInfo ss = BusinessContext.Current.UserInfo;
            string sUserId = ss.UserID;

            //加载网格
            gh = new GridHelper(divGrid, "ReplenishmentPriorityLevelTable");

            // These values are names of client-side script functions that the grid calls on each
            // event.
            gh.TableInfo.SetFieldValue("AfterLoadGrid", "myAfterLoadGrid");
            gh.TableInfo.SetFieldValue("OnEnterRow", "myOnEnterRow");
            gh.TableInfo.SetFieldValue("OnRowDeleting", "myOnRowDeleting");
            gh.TableInfo.SetFieldValue("OnCellValueChanged", "myOnCellValueChanged");
            gh.TableInfo.SetFieldValue("OnRefClicked", "myOnRefChanged");
            // Adding new entries is switched off for the customer, store and warehouse columns and
            // for their code columns.
            gh.TableInfo.FindColumn("Customer").SetFieldValue("AllowAdd", false);
            gh.TableInfo.FindColumn("Store").SetFieldValue("AllowAdd", false);
            gh.TableInfo.FindColumn("Customer_Code").SetFieldValue("AllowAdd", false);
            gh.TableInfo.FindColumn("Store_Code").SetFieldValue("AllowAdd", false);
            gh.TableInfo.FindColumn("InWarehouse").SetFieldValue("AllowAdd", false);
            gh.TableInfo.FindColumn("InWarehouse_Code").SetFieldValue("AllowAdd", false);

            //客户行权限
            string partnerFunCode = "75";

            string cusRowAuth = holdRowAuthService.GetRowAuth(sUserId, partnerFunCode);
            string cusWhere = string.Empty;

            // A result of "1=1", after trimming, means no restriction. Any other result is put
            // untrimmed inside "id in (...)". For example, "12,15" gives "... and partnerType<>
            // '226' and id in (12,15)".
            if (string.Compare(cusRowAuth.Trim(), "1=1") == 0)
            {
                cusWhere = "PartnerDTO.disabled=0 and MarketingOrgan.IsHeaderQuaters=1 and partnerType<> '226'";
            }
            else
            {
                cusWhere = "PartnerDTO.disabled=0 and MarketingOrgan.IsHeaderQuaters=1 and partnerType<> '226' and id in (" + cusRowAuth + ")";
            }

            // The name column and the code column get the same condition, so both lookups offer
            // the same customers. RefWhere carries a leading ":" while DropDownWhere is the bare
            // condition.
            gh.TableInfo.FindColumn("Customer").SetFieldValue("RefWhere", ":" + cusWhere);
            gh.TableInfo.FindColumn("Customer").SetFieldValue("DropDownWhere", cusWhere);
            gh.TableInfo.FindColumn("Customer_Code").SetFieldValue("RefWhere", ":" + cusWhere);
            gh.TableInfo.FindColumn("Customer_Code").SetFieldValue("DropDownWhere", cusWhere);

            //门店行权限
            string storePartnerFunCode = "601";


            string storeRowAuth = holdRowAuthService.GetRowAuth(sUserId, storePartnerFunCode);
            string storeWhere = string.Empty;

            // Same scheme as the customer filter, but the store condition has no partnerType
            // clause.
            if (string.Compare(storeRowAuth.Trim(), "1=1") == 0)
            {
                storeWhere = " StoreDTO.disabled=0 and MarketingOrgan.IsHeaderQuaters=1 ";
            }
            else
            {
                storeWhere = " StoreDTO.disabled=0 and MarketingOrgan.IsHeaderQuaters=1 and id in (" + storeRowAuth + ")";
            }

            gh.TableInfo.FindColumn("Store").SetFieldValue("RefWhere", ":" + storeWhere);
            gh.TableInfo.FindColumn("Store").SetFieldValue("DropDownWhere", storeWhere);
            gh.TableInfo.FindColumn("Store_Code").SetFieldValue("RefWhere", ":" + storeWhere);
            gh.TableInfo.FindColumn("Store_Code").SetFieldValue("DropDownWhere", storeWhere);

            //仓库行权限
            string warehousePartnerFunCode = "78";


            string warehouseRowAuth = holdRowAuthService.GetRowAuth(sUserId, warehousePartnerFunCode);
            string warehouseWhere = string.Empty;

            // Here the id and the organisation are qualified with WarehouseDTO, unlike the
            // customer and store filters.
            if (string.Compare(warehouseRowAuth.Trim(), "1=1") == 0)
            {
                warehouseWhere = " WarehouseDTO.disabled=0 and WarehouseDTO.MarketingOrgan.IsHeaderQuaters=1 ";
            }
            else
            {
                warehouseWhere = " WarehouseDTO.disabled=0 and WarehouseDTO.MarketingOrgan.IsHeaderQuaters=1 and WarehouseDTO.id in (" + warehouseRowAuth + ")";
            }

            // This is appended after both branches, so the default warehouse condition always
            // applies whether or not row permission restricts the ids.
            warehouseWhere += " and " + new RRADefaultWhereTemplate().DefaultWarehouseWhere;

            gh.TableInfo.FindColumn("InWarehouse").SetFieldValue("RefWhere", ":" + warehouseWhere);
            gh.TableInfo.FindColumn("InWarehouse").SetFieldValue("DropDownWhere", warehouseWhere);
            gh.TableInfo.FindColumn("InWarehouse_Code").SetFieldValue("RefWhere", ":" + warehouseWhere);
            gh.TableInfo.FindColumn("InWarehouse_Code").SetFieldValue("DropDownWhere", warehouseWhere);

            // The grid does not allow copying, shows 10 empty rows for entry and hides the totals
            // row.
            gh.TableInfo.AllowCopy = false;
            gh.TableInfo.AllowCopyNew = false;
            gh.TableInfo.EmptyRowCount = 10;
            gh.TableInfo.TotalRowVisible = false;

            #region 操作权限控制
            //操作权限控制
            IHoldFunctionAuthService operationService = ServiceFactory.getService() as IHoldFunctionAuthService;

            // Without the "Operation" right on DI1010, the grid is read-only and both buttons are
            // disabled.
            if (!operationService.IsHasHoldFunctionAuth(ss.UserID, "DI1010", "Operation"))
            {
                gh.TableInfo.ReadOnly = true;

                btnOK.Enabled = false;
                btnCancel.Enabled = false;
            }

            // The request value must be exactly "false". This branch only makes things stricter:
            // it disables OK and makes the grid read-only, but leaves Cancel as the previous check
            // set it.
            string HasOperationAuth = Request["HasOperationAuth"];
            bool isCASTransfer = GetSystemOption.IsCurrentAccountTransfer();
            if (HasOperationAuth == "false" || isCASTransfer)
            {
                btnOK.Enabled = false;
                gh.TableInfo.ReadOnly = true;
            }
            #endregion

            // The handler is attached before LoadTableInfo so that it takes effect for this load.
            gh.AfterLoadTableInfo += new Ufida.T.EAP.WebController.TongGridEventHandle(gh_AfterLoadTableInfo);
            gh.LoadTableInfo();
        }

        private void gh_AfterLoadTableInfo(Ufida.T.EAP.WebControls.Grid.TongGrid grid, Ufida.T.EAP.SystemObject.TongGrid.TableInfo tableInfo)
        {
            // Fixes the grid at 755 by 240 once its table info has loaded.
            grid.Width = 755;
            grid.Height = 240;
        }

        [AjaxMethod()]
        public WarehouseDTO GetStoreWarehouseByStore(string storeID)
        {
            // Returns null when the service cannot be obtained as IRRAService. Otherwise it
            // returns whatever the service gives for this store ID.
            IRRAService service = ServiceFactory.getService() as IRRAService;
            WarehouseDTO dto = null;
            if (service != null)
            {
                dto = service.GetStoreWarehouseByStore(storeID);
            }
            return dto;
        }
        [AjaxMethodAttribute()]
        public IList Select()
        {
            IReplenishmentPriorityLevelService service = ServiceFactory.getService() as IReplenishmentPriorityLevelService;
            string where = string.Empty;
            // The condition passed is empty, so no filter is sent to the service.
            return service.Select(where);
        }

        [AjaxMethodAttribute()]
        public bool isHasMutex()
        {
            IMutex paramMutex = ServiceFactory.getService() as IMutex;

            // Returns false whenever IMutex is unavailable, without consulting MutexManager.
            // Otherwise it returns true if the user's own tasks hold two or more entries tagged
            // DI101006, or if MutexManager reports an existing DI101006 mutex.
            if (paramMutex != null
                && (paramMutex.GetMyTasks().DataTable.Select("FunctionTag in('DI101006')").Length >= 2 
                || new MutexManager("DI1010", "补货优先级").ExistMutex("DI101006")))
            {
                return true;
            }

            return false;
        }

        [AjaxMethodAttribute()]
        public string RegisterMutex(string url)
        {
            try
            {
                // DI101006 is registered first. If that throws, DI101001 is never registered.
                Ufida.T.UIP.MutextManager.RegisterMutex(url, "DI101006");
                Ufida.T.UIP.MutextManager.RegisterMutex(url, "DI101001");
                return string.Empty;
            }
            catch (MutexException e)
            {
                // On conflict, the mutex message is returned with one function label swapped for
                // another, instead of the exception being thrown. An empty string means both
                // registrations succeeded.
                return e.MutexMsg.MutexMessage().Replace("补货工具-补货优先级查看", "补货工具-补货优先级操作");
            }
        }

        [AjaxMethodAttribute()]
        public void ClearMutex()
        {
            // A direct cast, so a service that is not IMutex throws here. It clears the same two
            // tags that RegisterMutex registers.
            IMutex service = (IMutex)ServiceFactory.getService();
            service.ClearMutex("补货优先级", "DI101006");
            service.ClearMutex("补货优先级", "DI101001");
        }

        [AjaxMethodAttribute()]
        public void Save(List<ReplenishmentPriorityLevelDTO> dtolist)
        {
            IHoldFunctionAuthService operationService = ServiceFactory.getService() as IHoldFunctionAuthService;
            // The right is checked again on the server, so a missing service or a missing
            // "Operation" right on DI1010 rejects the whole save before any list is built.
            if (operationService == null || !operationService.IsHasHoldFunctionAuth(BusinessContext.Current.UserInfo.UserID, "DI1010", "Operation"))
            {
                throw new Exception("没有操作权限");
            }
            IMutex mutex = (IMutex)ServiceFactory.getService();
            string modeName = string.Empty;
            IReplenishmentPriorityLevelService service = ServiceFactory.getService() as IReplenishmentPriorityLevelService;
            List<ReplenishmentPriorityLevelDTO> NewDtoList = new List<ReplenishmentPriorityLevelDTO>();
            List<ReplenishmentPriorityLevelDTO> UpdateDtoList = new List<ReplenishmentPriorityLevelDTO>();
            List<ReplenishmentPriorityLevelDTO> DeleteDtoList = new List<ReplenishmentPriorityLevelDTO>();

            // Unchanged rows become Updated, so every row that is neither new nor deleted is
            // written back. Each status matches at most one check. For example, rows [Unchanged,
            // New, Deleted] give one update, one create and one delete. Rows with any other status
            // go into no list.
            dtolist.ForEach(delegate(ReplenishmentPriorityLevelDTO dto)
            {
                if (dto.Status == Ufida.T.EAP.Domains.DTOStatus.Unchanged)
                {
                    dto.Status = Ufida.T.EAP.Domains.DTOStatus.Updated;
                }
                if (dto.Status == Ufida.T.EAP.Domains.DTOStatus.New)
                {
                    NewDtoList.Add(dto);
                } if (dto.Status == Ufida.T.EAP.Domains.DTOStatus.Updated)
                {
                    UpdateDtoList.Add(dto);
                } if (dto.Status == Ufida.T.EAP.Domains.DTOStatus.Deleted)
                {
                    DeleteDtoList.Add(dto);
                }

            });

            try
            {
                // The service calls run in this order: delete, update, create. A BusinessException
                // is turned into the resource text for its error code. Other exceptions pass
                // through unchanged.
                service.Delete(DeleteDtoList);
                service.Update(UpdateDtoList);
                service.Create(NewDtoList);
            }
            catch (BusinessException e)
            {
                throw new Exception(ResourceHelper.GetResourceValue("DI", e.ErrorCode));
            }
        }
        [AjaxMethod()]
        public bool HasSAProcessMerge()
        {
            // Reports the HasSAProcessMerge flag from the current account info.
            return BusinessContext.Current.AccountInfo.HasSAProcessMerge;
        }
    }
}
