/*
 * Shows a voucher-style page for editing free items. Page_Load turns off browser caching and
 * checks the login on every request. On the first request it also loads the "FreeItemsInput"
 * voucher layout, keeps only the grid buttons marked visible, makes the code, name and main-unit
 * labels read-only, and adjusts the grid's combo columns. Three AJAX methods serve the client: two
 * save and read default values stored under "freeitemsinput", and one counts the enum values of
 * each free item for an inventory.
 */
using System;
using System.Collections.Generic;
using AjaxPro;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebController;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.VoucherExt
{
    /// <summary>
    ///     添加自由项
    /// </summary>
    [AjaxNamespace("AppAjax")]
    public partial class FreeItemsEdit : BasePage
    {
        /// <summary>
        /// Assigned only in the first-request branch of Page_Load, so it stays null on postbacks.
        /// </summary>
        private VoucherHelper vh;

        /// <summary>
        ///     用户对象
        /// </summary>
        private UserInfo user;

        protected override void Page_PreLoad()
        {
            AddControls(Button1);
            AddControls(frmMain);
            AddControls(WebVoucher1);
            btnSaveData.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnSaveData.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btnSaveData);
            btCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            btCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            AddControls(btCancel);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(typeof(FreeItemsEdit));
            // Caching is turned off before the login check, so even an error response is not
            // cached.
            ClearCache();
            RegCtlCss(this);
            //判断用户是否登录
            try
            {
                // If the current user is not a UserInfo, user becomes null and reading IsLogin
                // throws; that exception goes to the same handler as SessionException.
                user = TPContext.Current.User as UserInfo;
                if (!user.IsLogin)
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }

            if (!IsPostBack)
                try
                {
                    var entity = new DTO();
                    var ivs = ServiceFactory.getService() as IVoucherService;
                    var btnList = new Dictionary<string, GridButtonInfo>();

                    // Fetches the grid buttons for this user; the same "FreeItemsInput" name is
                    // used to load the voucher layout below.
                    var btns = ivs.GetGridButtonsInfo("FreeItemsInput", "FreeItemDetailss", user.UserID, false);

                    vh = new VoucherHelper(WebVoucher1, entity.GetType());
                    vh.LoadVoucher("FreeItemsInput");
                    // Only buttons with IsVisible == 1 are kept. If btns holds three entries with
                    // IsVisible 1, 0 and 1, btnList ends with two, and those become the grid's
                    // AssistGridButton set.
                    foreach (KeyValuePair<string, GridButtonInfo> kvp in btns)
                    {
                        if (kvp.Value.IsVisible == 1)
                            btnList.Add(kvp.Key, kvp.Value);
                    }

                    WebVoucher1.Grids[0].EnableFreeItem = false;
                    //绑定客户端接口函数，描述界面加载表体后的后续动作
                    WebVoucher1.AfterLoadVoucherClientEvent = "AfterLoadGrid";
                    //设置单据设置只读字段
                    WebVoucher1.getLabelControl("Code").ReadOnly = true;
                    WebVoucher1.getLabelControl("Name").ReadOnly = true;
                    WebVoucher1.getLabelControl("MainUnit").ReadOnly = true;

                    //隐藏快速统计带标签
                   
                    WebVoucher1.Grids[0].QuickSum = false;

                    vh.Voucher.Tables[0].AssistGridButton = btnList;

                    // 由于基础信息里面要显示枚举型自由项，所以特殊处理
                    foreach (TongColumn ctl in WebVoucher1.Grids[0].TongColumns)
                    {
                        // For each combo column, ReadOnly is cleared and AutoAddEnum and
                        // AllowInput are set to match the column's current AllowEdit value. The
                        // column is then hidden in either case.
                        if (ctl as RefComboColumn != null)
                        {
                            var ctltemp = ctl as RefComboColumn;
                                ctltemp.ReadOnly = false;
                                if (!ctltemp.AllowEdit)
                                {
                                    ctltemp.AllowEdit = false;
                                    ctltemp.AutoAddEnum = false;
                                    ctltemp.AllowInput = false;
                                }
                                else
                                {
                                    ctltemp.AllowEdit = true;
                                    ctltemp.AutoAddEnum = true;
                                    ctltemp.AllowInput = true;
                                }
                                ctltemp.Visible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
        }

        /// <summary>
        /// 保存默认值设置
        /// </summary>
        /// <param name="controlID"></param>
        /// <param name="newValue"></param>
        [AjaxMethod]
        public void SaveSettings(string controlID, string newValue)
        {
            // A null or empty controlID returns without saving anything.
            if (string.IsNullOrEmpty(controlID))
            {
                return;
            }
            var vh = ServiceFactory.getService() as IVoucherService;
            vh.SaveDefaultValue("freeitemsinput", controlID, newValue);
        }
        /// <summary>
        /// 读取默认值设置
        /// </summary>
        /// <param name="controlID"></param>
        [AjaxMethod]
        public bool ReadSettings(string controlID)
        {
            var vh = ServiceFactory.getService() as IVoucherService;
            String result = vh.GetDefaultValue("freeitemsinput", controlID);
            // Only null, empty, "0" and "false" read as false. The match is case-sensitive, so
            // "False" or "1" returns true.
            if (string.IsNullOrEmpty(result) || "0".Equals(result) || "false".Equals(result))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        ///     计算自由项下拉框中显示的已有存货信息的数量
        /// </summary>
        /// <param name="freeitemlist">自由项字符串</param>
        /// <returns>下拉框显示项的集合</returns>
        [AjaxMethod]
        public List<int> GetFreeitemAvalibleCount(int invId, string[] freeitemlist)
        {
            // Holds one count for each non-empty name, in input order. Empty names are skipped, so
            // {"1", "", "2"} yields two counts and the result can be shorter than freeitemlist.
            var result = new List<int>();
            var invid = invId.ToString();
          
            #region 由于基础信息显示有枚举型自由项，所以default行为特殊处理

            var inventoryService = ServiceFactory.getService() as IInventoryService;

            foreach (string afn in freeitemlist)
            {
                if (!string.IsNullOrEmpty(afn))
                {

                    // The name gets the prefix "enum", so "1" becomes "enum1". The values already
                    // chosen for this inventory are tried first.
                    var selectedFreeitems = inventoryService.GetFreeItemEnumSelected("enum" + afn, invid); ;
                    if (selectedFreeitems.Count == 0)
                    {
                        // Runs only when no values are chosen for this inventory, and falls back
                        // to the count of available enum values.
                        selectedFreeitems = inventoryService.GetFreeEnumAvail("enum" + afn, invid);
                    }
                    result.Add(selectedFreeitems.Count);
                }
            }

            #endregion

            return result;
        }
        /// <summary>
        ///     清除缓存
        /// </summary>
        private void ClearCache()
        {
            // The expiry is set one day in the past, and no-cache and no-store are set as well, so
            // the browser fetches the page again each time.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }
		private readonly HtmlForm frmMain = new HtmlForm
		{
			ID = "frmMain"
		};
		private readonly Ufida.T.EAP.Voucher.WebComponent.WebVoucher WebVoucher1 = new Ufida.T.EAP.Voucher.WebComponent.WebVoucher
		{
			ID = "WebVoucher1",
			EnableGridViewState = true,
			AutoDataCheck = false,
			SkipHeight = 100,
			NoHeightStyle = true
		};
 

		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSaveData = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnSaveData",
            CssClass = "btn_normal big",
            AccessKey = "o",
            OnClientClick = "btOK();"
        };
		
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btCancel",
            CssClass = "btn_normal big",
            AccessKey = "c",
            OnClientClick = "ClosePage();return false;"
        };

		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Button1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "Button1",
            CssClass = "btn_normal",
            AccessKey = "d",
            Text = "提取",
            OnClientClick = "ImportData();return false;",
            ToolTip = "提取已录入的自由项数据"
        };
     
    }

}
