/*
 * Drives a settings form that defines how codes are composed from up to twelve segments, each a
 * prefix choice (Prefixion0 to Prefixion11) with a length (Length0 to Length11), plus a coding
 * type, an intercept mode and an IsGetInvCode flag. Page_PreLoad puts the voucher form and three
 * buttons on the page, and Page_Load then builds the field layout and, on a first request, fills
 * it from the saved settings or from enum-based defaults. The Add and Delete Ajax handlers reveal
 * or hide one middle segment pair by flipping its ShowSysField flag, reset the settings cache and
 * make the browser reload, so Page_Load rebuilds the form with the new layout. Save copies the
 * form into a new DTO and hands it to the settings service. Every handler reports success as Code
 * "0"; a BusinessException becomes Code "999" plus a client alert.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using System;
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebController;
using Ufida.T.AA.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo
{
    [AjaxNamespace("EcodeSetingAjax")]
    public partial class ECodeSeting : PageAspx
    {
        private PrivilegeManager privilegeManager = new PrivilegeManager();
        /// <summary>
        /// Each service is resolved once per page instance; the as cast yields null when the
        /// resolved object does not implement the requested interface.
        /// </summary>
        private Ufida.T.EAP.Interface.IEnumService enumService = ServiceFactory.getService() as Ufida.T.EAP.Interface.IEnumService;
        private IVoucherService iVoucherService = ServiceFactory.getService() as IVoucherService;
        private IInventoryService iInventoryService = ServiceFactory.getService() as IInventoryService;
        /// <summary>
        /// Maps enum item Code to item Id for the ECodeSeting enum; filled in Page_Load and read to
        /// pick default prefix values by code.
        /// </summary>
        private Dictionary<string, string> partnerDic = new Dictionary<string, string>();
        /// <summary>
        /// Assigned in Page_Load, which must run before any handler reads labels from WebVoucher1.
        /// </summary>
        private VoucherHelper vh = null;
        /// <summary>
        /// Head-only form: title, table, foot and pop toolbar are hidden, so only the header label
        /// controls (the segment fields) render, with labels right-aligned.
        /// </summary>
        private readonly WebVoucher WebVoucher1 = new WebVoucher
        {
            ID = "WebVoucher1",
            ShowPopToolBar = false,
            LabelAlignment = WebVoucher.EnumAlignment.Right,
            ShowTable = false,
            ShowTitle = false,
            ShowFoot = false,
            ShowHead = true,
        };

        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button AddButton = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "AddButton",
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("70px"),
            CssClass = "btn_normal"
        };

        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button DelButton = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "DelButton",
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("70px"),
            CssClass = "btn_normal"
        };

        /// <summary>
        /// The onclick result of the client Check function decides whether the click proceeds; a
        /// false return cancels it in the browser.
        /// </summary>
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button SaveButton = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "SaveButton",
            OnClientClick = "return Check()",
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("75px"),
            CssClass = "btn_normal"
        };

        /// <summary>
        /// Adds the controls in render order: form first, then Add, Delete and Save in one row
        /// spaced by their left margins.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(WebVoucher1);
            AddButton.AddStyle("margin-bottom: 10px; margin-left: 141px");
            AddControls(AddButton);
            DelButton.AddStyle("margin-bottom: 10px; margin-left: 7px");
            AddControls(DelButton);
            SaveButton.AddStyle("margin-bottom: 10px; margin-left: 8px");
            AddControls(SaveButton);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // These lines expire the response a day in the past and forbid storing it, so the
            // location.reload issued by Add and Delete fetches a freshly rendered layout instead
            // of a cached copy.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1d);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1d));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            // Registers the page type so its AjaxMethod members can be called from client script
            // under the EcodeSetingAjax namespace.
            Utility_RWS.RegisterTypeForAjax(base.GetType());
            this.InitPage();

            // The helper binds the form to the inventory DTO type and loads the "ECodeSeting"
            // layout; every getLabelControlByID call below depends on this having run.
            vh = new VoucherHelper(WebVoucher1, typeof(Ufida.T.AA.DTO.InventoryDTO));
            this.vh.LoadVoucher("ECodeSeting");
            // The Auto item's Id becomes the default CodingType when nothing has been saved.
            EnumItem autoCodeItem = enumService.GetEnumItembyCode("ECodeType", "Auto");
            enumService.GetEnumItembyCode("ECodeType", "Manual");
            EnumItem[] enumItems = enumService.GetEnumItems(enumService.getEnumByName("ECodeSeting").Id, 0);
            // The "fromright" item's Id is the default InterceptMode for a first load without
            // saved settings.
            EnumItem enumItem = enumService.GetEnumItembyCode("InterceptMode", "fromright");
            // The first item with a given Code wins; later duplicates are skipped, because
            // Dictionary.Add would throw on a repeated key.
            for (int i = 0; i < enumItems.Length; i++)
            {
                if (!this.partnerDic.ContainsKey(enumItems[i].Code))
                {
                    this.partnerDic.Add(enumItems[i].Code, enumItems[i].Id);
                }
            }
            Ufida.T.EAP.Aop.ServiceFactory.getService();
            // Add and Delete only make sense when free items are in use, so the list decides
            // whether those two buttons are shown.
            List<string> freeItemUsedCollectionLst = iInventoryService.GetFreeItemUsedCollectionList();
            this.SaveButton.Text = "保存";
            AddButton.Text = "添加";
            DelButton.Text = "删除";
            // True when the list is null or empty; in that case Save is shifted right by itself to
            // stand in the row without its two neighbours.
            if (freeItemUsedCollectionLst == null||(freeItemUsedCollectionLst!=null&&freeItemUsedCollectionLst.Count==0))
            {
                this.AddButton.Visible = false;
                this.DelButton.Visible = false;
                SaveButton.Style.Value = "margin-bottom: 10px; margin-left: 328px";
            }
            else
            {
                this.AddButton.Visible = true;
                this.DelButton.Visible = true;
            }

            // Defaults and saved values are loaded only on the first request; postbacks keep what
            // the form posted.
            if (!this.IsPostBack)
            {
                Ufida.T.AA.DTO.ECodeSetingDTO ecodeSetingDto = (ServiceFactory.getService() as Ufida.T.AA.Interface.IECodeSetingService).GetECodeSetingDTO();
                // An empty saved CodingType falls back to the Auto item's Id.
                WebVoucher1.getLabelControlByID("CodingType").Value = string.IsNullOrEmpty(ecodeSetingDto.CodingType) ? autoCodeItem.Id : ecodeSetingDto.CodingType;

                WebVoucher1.getLabelControlByID("IsGetInvCode").Value = ecodeSetingDto.IsGetInvCode;
                // Only prefixes visible in the loaded layout get a value; hidden ones keep
                // whatever the layout gave them. The defaults follow a fixed mapping: Prefixion0
                // takes "InventoryCode", Prefixion i for i from 1 to 10 takes "freeitem(i-1)", and
                // Prefixion11 takes "unit". The dictionary indexer throws KeyNotFoundException if
                // the enum lacks that code.
                if (WebVoucher1.getLabelControlByID("Prefixion0").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion0").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion0) ? this.partnerDic["InventoryCode"] : ecodeSetingDto.Prefixion0;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion1").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion1").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion1) ? this.partnerDic["freeitem0"] : ecodeSetingDto.Prefixion1;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion2").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion2").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion2) ? this.partnerDic["freeitem1"] : ecodeSetingDto.Prefixion2;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion3").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion3").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion3) ? this.partnerDic["freeitem2"] : ecodeSetingDto.Prefixion3;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion4").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion4").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion4) ? this.partnerDic["freeitem3"] : ecodeSetingDto.Prefixion4;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion5").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion5").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion5) ? this.partnerDic["freeitem4"] : ecodeSetingDto.Prefixion5;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion6").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion6").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion6) ? this.partnerDic["freeitem5"] : ecodeSetingDto.Prefixion6;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion7").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion7").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion7) ? this.partnerDic["freeitem6"] : ecodeSetingDto.Prefixion7;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion8").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion8").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion8) ? this.partnerDic["freeitem7"] : ecodeSetingDto.Prefixion8;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion9").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion9").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion9) ? this.partnerDic["freeitem8"] : ecodeSetingDto.Prefixion9;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion10").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion10").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion10) ? this.partnerDic["freeitem9"] : ecodeSetingDto.Prefixion10;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion11").Visible)
                {
                   WebVoucher1.getLabelControlByID("Prefixion11").Value = string.IsNullOrEmpty(ecodeSetingDto.Prefixion11) ? this.partnerDic["unit"] : ecodeSetingDto.Prefixion11;
                }
                // Lengths are filled whether or not their segment is visible; the first segment
                // defaults to 10 and every other segment to 4.
                WebVoucher1.getLabelControlByID("Length0").Value = string.IsNullOrEmpty(ecodeSetingDto.Length0) ? "10" : ecodeSetingDto.Length0;
                WebVoucher1.getLabelControlByID("Length1").Value = string.IsNullOrEmpty(ecodeSetingDto.Length1) ? "4" : ecodeSetingDto.Length1;
                WebVoucher1.getLabelControlByID("Length2").Value = string.IsNullOrEmpty(ecodeSetingDto.Length2) ? "4" : ecodeSetingDto.Length2;
                WebVoucher1.getLabelControlByID("Length3").Value = string.IsNullOrEmpty(ecodeSetingDto.Length3) ? "4" : ecodeSetingDto.Length3;
                WebVoucher1.getLabelControlByID("Length4").Value = string.IsNullOrEmpty(ecodeSetingDto.Length4) ? "4" : ecodeSetingDto.Length4;
                WebVoucher1.getLabelControlByID("Length5").Value = string.IsNullOrEmpty(ecodeSetingDto.Length5) ? "4" : ecodeSetingDto.Length5;
                WebVoucher1.getLabelControlByID("Length6").Value = string.IsNullOrEmpty(ecodeSetingDto.Length6) ? "4" : ecodeSetingDto.Length6;
                WebVoucher1.getLabelControlByID("Length7").Value = string.IsNullOrEmpty(ecodeSetingDto.Length7) ? "4" : ecodeSetingDto.Length7;
                WebVoucher1.getLabelControlByID("Length8").Value = string.IsNullOrEmpty(ecodeSetingDto.Length8) ? "4" : ecodeSetingDto.Length8;
                WebVoucher1.getLabelControlByID("Length9").Value = string.IsNullOrEmpty(ecodeSetingDto.Length9) ? "4" : ecodeSetingDto.Length9;
                WebVoucher1.getLabelControlByID("Length10").Value = string.IsNullOrEmpty(ecodeSetingDto.Length10) ? "4" : ecodeSetingDto.Length10;
                WebVoucher1.getLabelControlByID("Length11").Value = string.IsNullOrEmpty(ecodeSetingDto.Length11) ? "4" : ecodeSetingDto.Length11;
                WebVoucher1.getLabelControlByID("InterceptMode").Value = string.IsNullOrEmpty(ecodeSetingDto.InterceptMode) ? enumItem.Id : ecodeSetingDto.InterceptMode;
            }
            
        }
        /// <summary>
        /// Client-callable entry point; it wraps the context overload in ProcessPostData and
        /// discards that overload's return value inside the lambda.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext AddButton_Click()
        {
            return this.ProcessPostData((PageLoadContext ctx) => { AddButton_Click(ctx); });
        }

        /// <summary>
        /// Reveals the lowest-numbered middle segment (1 to 10) whose layout flag ShowSysField is
        /// false, filling a default prefix and a length of 4 when they are empty. The new flag is
        /// stored both in the cached voucher info and through the service, and a page reload is
        /// requested.
        /// </summary>
        public PageLoadContext AddButton_Click(PageLoadContext context)
        {
            // Code stays "0" unless the BusinessException handler below sets "999".
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            try
            {
                string prefixionName = string.Empty;
                string lengthName = string.Empty;
                List<string> freeItemUsedCollectionLst = (ServiceFactory.getService() as IInventoryService).GetFreeItemUsedCollectionList();
                // Only slots 1 to 10 are candidates; Prefixion0 and Prefixion11 are never toggled
                // here. The test reads the stored layout flag, not the control's current Visible
                // value.
                for (int i = 1; i < 11; i++)
                {
                    if (!this.iVoucherService.GetLabelControlInfo("EcodeSeting", "Prefixion" + i).ShowSysField)
                    {
                        // Each revealed slot must have a free item behind it. For example, with 3
                        // free items in use and slots 1 to 3 shown, the next hidden slot is i = 4,
                        // and since 4 > 3 it throws.
                        if (i > freeItemUsedCollectionLst.Count)
                        {
                            throw new BusinessException("AA_EcodeSetting_MorethanFreeItems");
                        }
                        prefixionName = "Prefixion" + i;
                        lengthName = "Length" + i;
                        WebVoucher1.getLabelControlByID("Prefixion" + i).Visible = true;
                        if (WebVoucher1.getLabelControlByID("Prefixion" + i).Value == null || WebVoucher1.getLabelControlByID("Prefixion" + i).Value.ToString() == string.Empty)
                        {
                            // Slot i pairs with enum code "freeitem(i-1)", the same mapping
                            // Page_Load uses for defaults.
                            WebVoucher1.getLabelControlByID("Prefixion" + i).Value = this.partnerDic["freeitem" + (i - 1)];
                        }
                        if (WebVoucher1.getLabelControlByID("Length" + i).Value == null || WebVoucher1.getLabelControlByID("Length" + i).Value.ToString() == string.Empty)
                        {
                            WebVoucher1.getLabelControlByID("Length" + i).Value = 4;
                        }
                        WebVoucher1.getLabelControlByID("Length" + i).Visible = true;
                        // One pair per click; if no slot in 1 to 10 is hidden, the loop ends with
                        // both names still empty.
                        break;
                    }
                }
                #region 修改缓存中的值
                // Flips ShowSysField on the LabelControlInfo objects returned by getVoucherInfo,
                // the same flag the search loop tests, so a second click moves on to the next
                // slot.
                VoucherInfo voucherInfo = this.iVoucherService.getVoucherInfo("EcodeSeting");
                foreach (LabelControlInfo info in voucherInfo.LabelControls)
                {
                    if (info.FieldName == prefixionName)
                    {
                        info.ShowSysField = true;
                    }
                    if (info.FieldName == lengthName)
                    {
                        info.ShowSysField = true;
                    }
                }
                #endregion
                // Writes the same flag through the service for both fields of the pair, then
                // resets the settings cache.
                this.iVoucherService.SetShowSysField("EcodeSeting", prefixionName, true);
                this.iVoucherService.SetShowSysField("EcodeSeting", lengthName, true);
                (ServiceFactory.getService() as IECodeSetingService).ResetEcodeSetingCache();
                // The reload re-runs Page_Load, which rebuilds the form from the updated layout.
                this.ClientScript.RegisterStartupScript(base.GetType(), "reload", "location.reload();", true);
            }
            catch (BusinessException bee)
            {
                // The error code selects a message from the "AA" global resources; that text is
                // put into an alert script and the exception goes to the shared handler.
                string unifiedErrorMessage = this.GetGlobalResourceObject("AA", bee.ErrorCode).ToString();

                this.ClientScript.RegisterStartupScript(base.GetType(), "eee", "MessageBox.Alert('d','" + unifiedErrorMessage + "');", true);
                ExceptionHandlerFactory.GetExceptionHandler(bee).Handle(this);
                context.Code = "999";
                context.Message = bee.Message;
            }


            return context;
        }

        /// <summary>
        /// Client-callable entry point; same wrapping pattern as AddButton_Click().
        /// </summary>
        [AjaxMethod]
        public PageLoadContext DelButton_Click()
        {
            return this.ProcessPostData((PageLoadContext ctx) => { DelButton_Click(ctx); });
        }
        /// <summary>
        /// Hides the highest visible middle segment pair, clears its ShowSysField flag in the cache
        /// and through the service, and requests a reload.
        /// </summary>
        public PageLoadContext DelButton_Click(PageLoadContext context)
        {
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            try
            {
                int visibleNum = 0;
                string prefixionName = string.Empty;
                string lengthName = string.Empty;
                // Counts the visible prefixes among slots 1 to 10 and treats that count as the
                // number of the last one. This relies on visible slots being contiguous from 1,
                // which Add keeps by always revealing the lowest hidden slot. For example, if
                // slots 1 to 3 are visible, the count is 3 and slot 3 is hidden.
                for (int i = 1; i < 11; i++)
                {
                    if (WebVoucher1.getLabelControlByID("Prefixion" + i).Visible)
                    {
                        visibleNum++;
                    }
                }
                // With zero visible slots nothing is changed, but the reload below is still
                // registered.
                if (visibleNum != 0)
                {
                    prefixionName = ("Prefixion" + visibleNum.ToString());
                    lengthName = "Length" + visibleNum.ToString();
                    WebVoucher1.getLabelControlByID("Prefixion" + visibleNum).Visible = false;
                    WebVoucher1.getLabelControlByID("Length" + visibleNum).Visible = false;
                    VoucherInfo voucherInfo = this.iVoucherService.getVoucherInfo("EcodeSeting");
                    #region 修改缓存中的值
                    foreach (LabelControlInfo info in voucherInfo.LabelControls)
                    {
                        if (info.FieldName == prefixionName)
                        {
                            info.ShowSysField = false;
                        }
                        if (info.FieldName == lengthName)
                        {
                            info.ShowSysField = false;
                        }
                    }
                    #endregion
                    // The flag is persisted only after the cached copies are updated, and then the
                    // settings cache is reset.
                    this.iVoucherService.SetShowSysField("EcodeSeting", prefixionName, false);
                    this.iVoucherService.SetShowSysField("EcodeSeting", lengthName, false);
                    (ServiceFactory.getService() as IECodeSetingService).ResetEcodeSetingCache();
                }
                this.ClientScript.RegisterStartupScript(base.GetType(), "reload", "location.reload();", true);
            }
            catch (BusinessException bee)
            {
                // Same error path as Add: a resource message in an alert, the shared handler, and
                // Code "999".
                string unifiedErrorMessage = this.GetGlobalResourceObject("AA", bee.ErrorCode).ToString();

                this.ClientScript.RegisterStartupScript(base.GetType(), "eee", "MessageBox.Alert('d','" + unifiedErrorMessage + "');", true);
                ExceptionHandlerFactory.GetExceptionHandler(bee).Handle(this);
                context.Code = "999";
                context.Message = bee.Message;
            }

            return context;
        }
        /// <summary>
        /// Client-callable entry point for saving; wraps the context overload in ProcessPostData
        /// like the other two.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext SaveButton_Click()
        {
            return this.ProcessPostData((PageLoadContext ctx) => { SaveButton_Click(ctx); });
        }

        /// <summary>
        /// Builds a new DTO from the current form values and saves it through the settings service.
        /// On success it shows a confirmation alert whose callback closes the window.
        /// </summary>
        public PageLoadContext SaveButton_Click(PageLoadContext context)
        {
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            try
            {
                IECodeSetingService iECodeSetingService = ServiceFactory.getService() as IECodeSetingService;
                Ufida.T.AA.DTO.ECodeSetingDTO ecodeSetingDto = new Ufida.T.AA.DTO.ECodeSetingDTO();
                // The DTO is always marked New; whether that inserts or replaces the stored
                // settings depends on the service's Save.
                ecodeSetingDto.Status = DTOStatus.New;
                // Each Value read here must be non-null, because ToString on null throws a
                // NullReferenceException, which the BusinessException handler does not catch.
                ecodeSetingDto.CodingType = WebVoucher1.getLabelControlByID("CodingType").Value.ToString();
                // A hidden prefix is saved as null, so removing a segment with Delete and then
                // saving clears its stored prefix. On the next first load, Page_Load then shows
                // the enum default if the slot is visible.
                if (WebVoucher1.getLabelControlByID("Prefixion0").Visible)
                {
                    ecodeSetingDto.Prefixion0 = WebVoucher1.getLabelControlByID("Prefixion0").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion0 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion1").Visible)
                {
                    ecodeSetingDto.Prefixion1 = WebVoucher1.getLabelControlByID("Prefixion1").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion1 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion2").Visible)
                {
                    ecodeSetingDto.Prefixion2 = WebVoucher1.getLabelControlByID("Prefixion2").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion2 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion3").Visible)
                {
                    ecodeSetingDto.Prefixion3 = WebVoucher1.getLabelControlByID("Prefixion3").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion3 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion4").Visible)
                {
                    ecodeSetingDto.Prefixion4 = WebVoucher1.getLabelControlByID("Prefixion4").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion4 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion5").Visible)
                {
                    ecodeSetingDto.Prefixion5 = WebVoucher1.getLabelControlByID("Prefixion5").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion5 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion6").Visible)
                {
                    ecodeSetingDto.Prefixion6 = WebVoucher1.getLabelControlByID("Prefixion6").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion6 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion7").Visible)
                {
                    ecodeSetingDto.Prefixion7 = WebVoucher1.getLabelControlByID("Prefixion7").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion7 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion8").Visible)
                {
                    ecodeSetingDto.Prefixion8 = WebVoucher1.getLabelControlByID("Prefixion8").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion8 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion9").Visible)
                {
                    ecodeSetingDto.Prefixion9 = WebVoucher1.getLabelControlByID("Prefixion9").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion9 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion10").Visible)
                {
                    ecodeSetingDto.Prefixion10 = WebVoucher1.getLabelControlByID("Prefixion10").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion10 = null;
                }
                if (WebVoucher1.getLabelControlByID("Prefixion11").Visible)
                {
                    ecodeSetingDto.Prefixion11 = WebVoucher1.getLabelControlByID("Prefixion11").Value.ToString();
                }
                else
                {
                    ecodeSetingDto.Prefixion11 = null;
                }
                // Lengths are saved for all twelve slots regardless of visibility, matching how
                // Page_Load fills them.
                ecodeSetingDto.Length0 = WebVoucher1.getLabelControlByID("Length0").Value.ToString();
                ecodeSetingDto.Length1 = WebVoucher1.getLabelControlByID("Length1").Value.ToString();
                ecodeSetingDto.Length2 = WebVoucher1.getLabelControlByID("Length2").Value.ToString();
                ecodeSetingDto.Length3 = WebVoucher1.getLabelControlByID("Length3").Value.ToString();
                ecodeSetingDto.Length4 = WebVoucher1.getLabelControlByID("Length4").Value.ToString();
                ecodeSetingDto.Length5 = WebVoucher1.getLabelControlByID("Length5").Value.ToString();
                ecodeSetingDto.Length6 = WebVoucher1.getLabelControlByID("Length6").Value.ToString();
                ecodeSetingDto.Length7 = WebVoucher1.getLabelControlByID("Length7").Value.ToString();
                ecodeSetingDto.Length8 = WebVoucher1.getLabelControlByID("Length8").Value.ToString();
                ecodeSetingDto.Length9 = WebVoucher1.getLabelControlByID("Length9").Value.ToString();
                ecodeSetingDto.Length10 = WebVoucher1.getLabelControlByID("Length10").Value.ToString();
                ecodeSetingDto.Length11 = WebVoucher1.getLabelControlByID("Length11").Value.ToString();
                ecodeSetingDto.InterceptMode = WebVoucher1.getLabelControlByID("InterceptMode").Value.ToString();
                // The comparison is case-insensitive, so "True" and "true" both give true and
                // anything else gives false.
                ecodeSetingDto.IsGetInvCode = WebVoucher1.getLabelControlByID("IsGetInvCode").Value.ToString().ToLower() == "true" ? true : false;
                
                iECodeSetingService.Save(ecodeSetingDto);
                // The alert callback sets window.returnValue to 'ok' and closes the window, so a
                // caller that opened this page as a dialog receives 'ok'.
                this.ClientScript.RegisterStartupScript(base.GetType(), "eee", "MessageBox.Alert('d','保存成功！',function WindowsClose() { window.returnValue = 'ok'; window.close(); return false; } );", true);
            }
            catch (BusinessException bee)
            {
                // Same error path as the other handlers: a resource message in an alert, the
                // shared handler, and Code "999".
                string unifiedErrorMessage = this.GetGlobalResourceObject("AA", bee.ErrorCode).ToString();

                this.ClientScript.RegisterStartupScript(base.GetType(), "eee", "MessageBox.Alert('d','" + unifiedErrorMessage + "');", true);
                ExceptionHandlerFactory.GetExceptionHandler(bee).Handle(this);
                context.Code = "999";
                context.Message = bee.Message;
            }

            return context;
        }

        /// <summary>
        /// Called from Page_Load before the voucher layout is loaded; it names the client function
        /// the form invokes when a reference field changes.
        /// </summary>
        protected void InitPage()
        {
            this.WebVoucher1.OnRefChanged = "onMyRefChanged";
        }

        /// <summary>
        /// Exposed to client script through the Ajax namespace; it returns the Manual item of the
        /// ECodeType enum, the counterpart of the Auto item Page_Load uses as the default coding
        /// type.
        /// </summary>
        [AjaxMethod]
        public object GetManualCodingTypeEnumItem()
        {
            return enumService.GetEnumItembyCode("ECodeType","Manual");
        }
    }
}
