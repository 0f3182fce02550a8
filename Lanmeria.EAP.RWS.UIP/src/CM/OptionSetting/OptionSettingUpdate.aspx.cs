/*
 * Shows a head-only voucher for choosing a visit flow and applies that flow in one batch to a set
 * of records. Page_Load disables caching, loads the CMOptionSetting layout over
 * RoutePlanBatchUpdateDTO and adds a Clear entry to the VisitFlow list. The AJAX click handler
 * first requires a chosen flow. It then builds a comma-separated list of quoted IDs, taken either
 * from the pipe-separated selection stored in the session or from the rows a query returns. It
 * calls BatchUpdateVisitFlow and turns the returned Success and Fail counts into one of three
 * alerts.
 */
using System;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.WebComponents;
using Ufida.T.CM.DTO;
using Ufida.T.CM.Interface;
using Ufida.T.EAP.Utils;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls.DataVisualization.Charting;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Enums;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Security;
using Lanmeria.EAP.RWS.UIP._Common;
using System.Collections.Generic;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebController;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.QueryExt.DTO;

namespace Lanmeria.EAP.RWS.UIP.CM.OptionSetting
{
    /// <summary>
    /// 用户档案修改
    /// </summary>
    public class OptionSettingUpdate : PageAspx
    {
        private VoucherHelper vh;

        PrivilegeManager privilegeManager = new PrivilegeManager();

        #region 控件集合

        private readonly HtmlForm form1= new HtmlForm
        {
            ID = "form1"
        };

        /// <summary>
        /// Header only; UpdateItem, VisitFlow and rbtnUpdateSelected are looked up in it by ID.
        /// </summary>
        private readonly WebVoucher WebVoucher1 = new WebVoucher
        {
            ID = "WebVoucher1",
            ShowPopToolBar = false,
            LabelAlignment = WebVoucher.EnumAlignment.right,//表头中参照的对齐方式
            ShowTable = false,
            ShowTitle = false,
            ShowFoot = false,
            ShowHead = true
        };

        private readonly Button SimpleSearchButton = new Button
        {
            ID = "SimpleSearchButton",
            Width = Unit.Parse("50px"),
            CssClass = "btn_normal",

        };
        private readonly Button CancelButton = new Button
        {
            ID = "CancelButton",
            Width = Unit.Parse("50px"),
            CssClass = "btn_normal",

        };
        private readonly Image Image2 = new Image
        {
            ID = "Image2",
            AlternateText = "Loading...",
            ImageUrl = "~/UA/image/loading_big.gif"
        };

        #endregion 控件集合

        /// <summary>
        /// Adds the controls to the page in this order; the button texts are set later in Page_Load
        /// from resources.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(form1);
            AddControls(WebVoucher1);
            SimpleSearchButton.AddStyle("margin-bottom: 10px; margin-left: 250px; margin-top:25px;");
            AddControls(SimpleSearchButton);
            CancelButton.AddStyle("margin-bottom: 10px; margin-left: 8px");
            AddControls(CancelButton);
            Image2.AddStyle("margin: 130px 0 0 130px;");
            AddControls(Image2);

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Replaces the text of the element with ID CM_OptionSetting_Title with the localized
            // title before the base class finishes the response.
            context.AddResults(new ReplaceTextResult
            {
                Id = "CM_OptionSetting_Title",
                Text = this.GetGlobalResourceObject("CM", "CM_OptionSetting_Title")
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //如果此段代码写在Page_PreLoad()重写的方法中将出现页面同一次加载链接了多次数据库的错误如：Sequence contains no elements

            Response.Buffer = true;
            // A past expiry date plus the no-cache and no-store headers keep the browser from
            // reusing a stale copy of this page.
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            // InitPage runs before the voucher is loaded; it only names the client ref-changed
            // handler and sets up the help container.
            InitPage();

            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());
            // The voucher is bound to RoutePlanBatchUpdateDTO with the CMOptionSetting layout, and
            // the UpdateItem and VisitFlow controls below are found in it by ID.
            vh = new VoucherHelper(WebVoucher1, typeof(RoutePlanBatchUpdateDTO));
            vh.LoadVoucher("CMOptionSetting");

            SimpleSearchButton.Text = this.GetGlobalResourceObject("AA", "AA_ExecuteBatchUpdate").ToString();
            CancelButton.Text = this.GetGlobalResourceObject("AA", "AA_ReplacePartner_Cancel").ToString();
            var item = WebVoucher1.FindControl("UpdateItem") as Ufida.T.EAP.WebControls.RefComboBox;
            item.Value = "51213";
            var test = WebVoucher1.FindControl("VisitFlow") as Ufida.T.EAP.WebControls.RefComboBox;
            // If VisitFlow already has an item with an empty name, the method returns here and no
            // Clear item is added; otherwise the localized Clear entry is appended with the value
            // "Clear".
            foreach (var value in test.EnumItems)
            {
                if (value.Name == "")
                {
                    return;
                }
            }
            test.AddItem(GetGlobalResourceObject("CM", "CM_OptionSetting_FlowAddItem").ToString(), "Clear");
        }
        /// <summary>
        /// 页面初始化参数
        /// </summary>
        protected void InitPage()
        {
            //控制参照改变
            WebVoucher1.OnRefChanged = "onMyRefChanged";
            //调用通用方法启用HELP
            HelpControl.PutContainer(Form, System.Web.HttpContext.Current.Request.Url.ToString(), 20);
        }

        #region 按钮点击

        [AjaxPro.AjaxMethod]
        public PageLoadContext SimpleSearchButton_Click()
        {
            // AjaxPro entry point; ProcessPostData passes the page context to the inner handler.
            return ProcessPostData(ctx => { SimpleSearchButton_Click_Inner(ctx); });
        }

        [AjaxPro.AjaxMethod]
        public PageLoadContext SimpleSearchButton_Click_Inner(PageLoadContext context)
        {
            var NotHaveDatas = this.GetGlobalResourceObject("CM", "CM_RouteBatchUpdateError01").ToString();
            string flow = string.Empty;
            bool canExcute = true;
            // An empty VisitFlow value stops the handler with the CM_RouteBatchUpdateError01
            // message.
            if (!string.IsNullOrEmpty(WebVoucher1.getLabelControlByID("VisitFlow").Value.ToString()))
            {
                flow = WebVoucher1.getLabelControlByID("VisitFlow").Value.ToString();
            }
            else
            {
                canExcute = false;
            }
            if (canExcute == false)
            {
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + NotHaveDatas + "');", true);
                context.Data = Page.ClientScript.Scripts;
                return context;
            }
            UserInfo user = TPContext.Current.User as UserInfo;
            string depIds = string.Empty;
            IOptionSetting optionService = ServiceFactory.getService() as IOptionSetting;

            //只更新选中的数据
            if ((WebVoucher1.FindControl("rbtnUpdateSelected") as RadioButton).Checked)
            {
                // The selected IDs come from a session entry keyed by the user's ID; a missing or
                // empty entry stops with the not-selected alert.
                if (TPContext.Current.Session["SelectedList_CM02" + user.UserID] == null || string.IsNullOrEmpty(TPContext.Current.Session["SelectedList_CM02" + user.UserID].ToString()))
                {
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA_BatchUpdate_NotSelectData").ToString() + "！');", true);
                    context.Data = Page.ClientScript.Scripts;
                    return context;
                }
                else
                {
                    // Example: a session value of a|b||c'd gives 'a','b','c''d'. Empty pieces from
                    // doubled or trailing pipes are skipped, each ID is quoted, and the trailing
                    // comma is trimmed.
                    var idlist = TPContext.Current.Session["SelectedList_CM02" + user.UserID].ToString().Split('|');
                    foreach (string id in idlist)
                    {
                        if (!string.IsNullOrEmpty(id))
                        {
                            depIds = depIds + QuoteId(id) + ",";
                        }
                    }
                    depIds = depIds.TrimEnd(',');
                }
            }
            else//更新全部数据
            {
                string sql = string.Empty;
                // Without a stored query for this user, the default DepartmentLevAndClerkList
                // search SQL is used; that SQL is handed to FindDepartmentLevAndClerkList to get
                // the rows to update.
                if (TPContext.Current.Session["Alllist_CM02" + user.UserID] == null || string.IsNullOrEmpty(TPContext.Current.Session["Alllist_CM02" + user.UserID].ToString()))
                {
                    sql = SearchControlManager.GetSeachSql("DepartmentLevAndClerkList", SearchStyle.Passport); ;
                }
                else
                {
                    sql = TPContext.Current.Session["Alllist_CM02" + user.UserID].ToString();
                }
                var list = optionService.FindDepartmentLevAndClerkList(sql);
                // A null list leaves depIds empty, which falls through to the end with no update.
                if (list != null)
                {
                    foreach (DepartmentLevAndClerkDTO model in list)
                    {
                        depIds = depIds + QuoteId(model.ID) + ",";
                    }
                    depIds = depIds.TrimEnd(',');
                }


            }
            if (depIds != null && depIds != "")
            {
                Dictionary<string, object> updateResult = optionService.BatchUpdateVisitFlow(depIds, flow);

                var failCount = 0;
                var sucessCount = 0;
                var OKInfo = this.GetGlobalResourceObject("CM", "CM_OptionSetting_OK").ToString();
                var NullInfo = this.GetGlobalResourceObject("CM", "BatchUpdateNone").ToString();
                var BackMsg = GetGlobalResourceObject("CM", "CM_OptionSetting_Msg").ToString();
                // Each count is taken only if its key is present and its value is positive, else
                // it stays 0; int.Parse throws if a value is not an integer.
                if (updateResult.ContainsKey("Fail") && int.Parse(updateResult["Fail"].ToString()) > 0)
                {
                    failCount = int.Parse(updateResult["Fail"].ToString());
                }
                if (updateResult.ContainsKey("Success") && int.Parse(updateResult["Success"].ToString()) > 0)
                {
                    sucessCount = int.Parse(updateResult["Success"].ToString());
                }
                // There are three outcomes. Successes with no failures give the OK message, and no
                // successes with no failures give the none message. Anything else formats
                // CM_OptionSetting_Msg with the success count and then the failure count, e.g. 3
                // and 1 for Success 3, Fail 1. Every alert passes WindowsClose.
                if (sucessCount > 0 && failCount == 0)
                {
                    ClientScript.RegisterStartupScript(GetType(), "ddd", "MessageBox.Alert('d','" + OKInfo + "',WindowsClose);", true);
                    context.Data = Page.ClientScript.Scripts;
                }
                else if (sucessCount == 0 && failCount == 0)
                {
                    ClientScript.RegisterStartupScript(GetType(), "ddd", "MessageBox.Alert('d','" + NullInfo + "',WindowsClose);", true);
                }
                else
                {
                    ClientScript.RegisterStartupScript(GetType(), "ddd", "MessageBox.Alert('d','" + string.Format(BackMsg, sucessCount, failCount) + "',WindowsClose);", true);
                }

                context.Data = Page.ClientScript.Scripts;
                return context;
            }
            // With no IDs to update, an empty startup script is registered and the context is
            // returned with no alert.
            ClientScript.RegisterStartupScript(GetType(), "eee", "", true);
            context.Data = Page.ClientScript.Scripts;
            return context;
        }

        /// <summary>
        /// 将ID转为带引号的SQL字符串常量
        /// </summary>
        private static string QuoteId(object id)
        {
            // Wraps the value in single quotes and doubles any quote inside it, so ab'c becomes
            // 'ab''c'; a null id gives ''.
            return "'" + Convert.ToString(id).Replace("'", "''") + "'";
        }
        #endregion 按钮点击
    }
}
