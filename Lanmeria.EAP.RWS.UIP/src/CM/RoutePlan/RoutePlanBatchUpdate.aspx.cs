/*
 * Dialog that changes the clerk on many route plans at once. Page_Load sets no-cache headers and
 * loads the voucher layout "RoutePlanBatchUpdate" over RoutePlanBatchUpdateDTO. It also sets the
 * button captions and filters the Clerk and UpdateItem dropdowns. Clicking the button calls the
 * AjaxPro method SimpleSearchButton_Click. That method checks that both fields are set and builds
 * a WHERE clause from per-user session values or a saved search. It then calls
 * IRoutePlan.BatchUpdateClerk and returns alert scripts in context.Data for the client to run. The
 * chosen clerk goes into the RefId field, which the click handler sets and then passes to the
 * service.
 */
using System;
using System.Collections.Generic;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.CM.Interface;
using Ufida.T.CM.DTO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.Interface;
using Ufida.T.BAP.Web.Util;

namespace Lanmeria.EAP.RWS.UIP.CM.RoutePlan
{
    public class RoutePlanBatchUpdate : PageAspx
    {
        /// <summary>
        /// Supplies row-authorization SQL fragments. These are used both in the Clerk dropdown
        /// filter and in the default WHERE clause for "update all".
        /// </summary>
        private PrivilegeManager privilegeManager = new PrivilegeManager();
        /// <summary>
        /// Holds the Clerk value. The click handler sets it only when Clerk is not empty, and then
        /// passes it to BatchUpdateClerk.
        /// </summary>
        string RefId=string.Empty;
        #region 页面初始化
        /// <summary>
        /// Only the voucher head is shown; it holds the update item, the Clerk reference and the
        /// radio buttons.
        /// </summary>
        private readonly WebVoucher WebVoucher1 = new WebVoucher
        {
            ID = "WebVoucher1",
            ShowPopToolBar = false,
            LabelAlignment = WebVoucher.EnumAlignment.DYNAMIC,
            ShowTable = false,
            ShowTitle = false,
            ShowFoot = false,
            ShowHead = true
        };
        readonly Button SimpleSearchButton = new Button
        {
            ID ="SimpleSearchButton",
            Width =new Unit("50px"),
            CssClass= "btn_normal"
        };
        readonly Button CancelButton = new Button
        {
            ID = "CancelButton",
            Width = new Unit("50px"),
            CssClass = "btn_normal"
        };
        VoucherHelper vh;
        protected override void Page_PreLoad()
        {
            AddControls(WebVoucher1);
            SimpleSearchButton.AddStyle("margin-bottom: 10px; margin-left: 250px; margin-top:25px;");
            AddControls(SimpleSearchButton);
            CancelButton.AddStyle("margin-bottom: 10px; margin-left: 8px");
            AddControls(CancelButton);
        }
        #endregion

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult
            {
                Id = "CM_RouteBatchUpdate_Title",
                Text = GetGlobalResourceObject("CM", "CM_RouteBatchUpdate_Title")
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Sets the expiry to a day in the past and adds no-cache and no-store, so the browser
            // does not reuse an old copy of the dialog.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();

            InitPage();
            // Registers the page type with AjaxPro so client script can call
            // SimpleSearchButton_Click.
            Utility_RWS.RegisterTypeForAjax(GetType());

            vh = new VoucherHelper(WebVoucher1, typeof(RoutePlanBatchUpdateDTO));
            
            vh.LoadVoucher("RoutePlanBatchUpdate");

            SimpleSearchButton.Text = GetGlobalResourceObject("AA", "AA_ExecuteBatchUpdate").ToString();
            CancelButton.Text = GetGlobalResourceObject("AA", "AA_ReplacePartner_Cancel").ToString();

             // Both this and Clerk are null-checked because FindControl returns null when the
             // loaded layout lacks the field.
             RefComboBox fname = WebVoucher1.FindControl("UpdateItem") as RefComboBox;


            // 责任人
            string responseSql = privilegeManager.GetRowAuthSql("PersonDTO");
            RefComboBox Clerk = WebVoucher1.FindControl("Clerk") as RefComboBox;
            if (Clerk != null)
            {
                
                // Limits choices to persons not disabled and with VisitManage set, within the
                // user's row-level rights.
                Clerk.DropDownWhere = "PersonDTO.Disabled = 0 and PersonDTO.VisitManage = 1 and " + responseSql; //下拉条件设置
                Clerk.RefAddPageWidth = "765px";
                Clerk.RefAddPageHeight = "435px";   //弹出框大小设置
                Clerk.AllowAdd = false; //不允许新增
                vh.Voucher.FindLabelControl("Clerk").SetFieldValue("AllowEditColumn", false);
                Clerk.AllowColumnSet = false;
                Clerk.AllowFilterSet = false;
            }
            
            if (fname != null)
            {
                // Builds an IN filter from the enum items whose CustomUse is not true. Example:
                // items A and B that pass become "Code in ('A','B')".
                EnumItem[] enos = ServiceFactory.getService<IEnumService>().GetEnumItems("50041", 0);
                string str = "Code in ({0})";
                string codes = string.Empty;
                foreach (EnumItem item in enos)
                {
                    if (item.CustomUse==true)
                    {
                        continue;
                    }
                    codes += "'"+ item.Code + "',";
                }
                codes = codes.TrimEnd(',');
                str = string.Format(str, codes);
                fname.DropDownWhere = str;
            }
        }

        protected void InitPage()
        {
            // Names the client function that the voucher calls when a reference field changes.
            WebVoucher1.OnRefChanged = "onMyRefChanged";

            HelpControl.PutContainer(this.Form, System.Web.HttpContext.Current.Request.Url.ToString(), 20);
        }

        [AjaxMethod]
        public PageLoadContext SimpleSearchButton_Click()
        {
            // Runs the inner handler through ProcessPostData, which supplies the PageLoadContext
            // that the inner handler fills and returns.
            return ProcessPostData(context => SimpleSearchButton_Click_Inner(context));
        }
        private PageLoadContext SimpleSearchButton_Click_Inner(PageLoadContext context)
        {
            string mg = GetGlobalResourceObject("CM", "CM_RouteBatchUpdateError01").ToString();
            // Stays true only if UpdateItem and Clerk both have values; if either is empty, one
            // shared message is shown.
            bool bothSet = true;
            //批量更新项目的值不能为空
            RefComboBox fname = WebVoucher1.FindControl("UpdateItem") as RefComboBox;
            if (WebVoucher1.getLabelControlByID("UpdateItem").Value.ToString() == string.Empty)
            {
                bothSet = false;
            }
            if (!string.IsNullOrEmpty(WebVoucher1.getLabelControlByID("Clerk").Value.ToString()))
            {
                RefId= WebVoucher1.getLabelControlByID("Clerk").Value.ToString();
            }
            else
            {
                bothSet = false;
            }
            // On a validation failure, registers an alert, clears UpdateItem and returns the
            // pending scripts so the client can run them.
            if (!bothSet)
            {
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + mg + "');", true);
                if (fname != null)
                {
                    fname.Value = string.Empty;
                }
                context.Data = this.Page.ClientScript.Scripts;
                return context;
            }
            //如果选择了按选中更新则更新选中，否则更新全部数据
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            string whereSql = string.Empty;
            // When the selected-only option is on, IDs come from the per-user session key
            // "SelectedList_CM04" plus UserID, separated by '|'. Each ID is quoted with its single
            // quotes doubled. Example: "a|b'c" becomes " RoutePlanDTO.ID IN('a','b''c') ".
            if ((WebVoucher1.FindControl("rbtnUpdateSelected") as RadioButton).Checked)
            {
                if (TPContext.Current.Session["SelectedList_CM04" + userInfo.UserID] == null || string.IsNullOrEmpty(TPContext.Current.Session["SelectedList_CM04" + userInfo.UserID].ToString()))
                {
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + GetGlobalResourceObject("AA", "AA_BatchUpdate_NotSelectData").ToString() + "！');", true);
                    if (fname != null)
                    {
                        fname.Value = string.Empty;
                    }
                    context.Data = this.Page.ClientScript.Scripts;
                    return context;
                }
                string[] selectedIDList = TPContext.Current.Session["SelectedList_CM04" + userInfo.UserID].ToString().Split('|');
                string strWhere = string.Empty;
                foreach (string ID in selectedIDList)
                {
                    strWhere += "'" + ID.Replace("'", "''") + "',";
                }
                strWhere = strWhere.TrimEnd(',');
                whereSql = " RoutePlanDTO.ID IN(" + strWhere + ") ";
            }
            else
            {
                // Otherwise it uses the per-user "Alllist_CM04" session value as the whole WHERE
                // clause. If that value is missing or empty, it uses the saved RoutePlanList
                // advanced query with the row-authorization SQL in front.
                if (TPContext.Current.Session["Alllist_CM04" + userInfo.UserID] == null || string.IsNullOrEmpty(TPContext.Current.Session["Alllist_CM04" + userInfo.UserID].ToString()))
                {
                    //若还没有进行过列表查询，则直接取顶层目录的条件
                    whereSql = Ufida.T.BAP.Web.Manager.SearchControlManager.GetSeachSql("RoutePlanList", Ufida.T.EAP.QueryExt.DTO.SearchStyle.AdvanceQuery);
                    whereSql =privilegeManager.GetRowAuthSql("RoutePlanDTO") + " and " + whereSql;                    
                }
                else
                {
                    whereSql = TPContext.Current.Session["Alllist_CM04" + userInfo.UserID].ToString();
                }
            }

            if (!string.IsNullOrEmpty(whereSql))
            {
                // The returned dictionary may hold "Fail" and "Success" counts. A missing key, or
                // a count of zero or less, is treated as 0. A value that is not an integer makes
                // int.Parse throw.
                Dictionary<string, object> dic = ServiceFactory.getService<IRoutePlan>().BatchUpdateClerk(whereSql, RefId);
                int fail = 0;
                int success = 0;
                string msg = GetGlobalResourceObject("CM", "BatchUpdateOK").ToString();
                string nomsg = GetGlobalResourceObject("CM", "BatchUpdateNone").ToString();
                string remsg = GetGlobalResourceObject("CM", "AA_BatchUpdate_Result").ToString();
                if (dic.ContainsKey("Fail") && int.Parse(dic["Fail"].ToString()) > 0)
                {
                    fail = int.Parse(dic["Fail"].ToString());
                }
                if (dic.ContainsKey("Success") && int.Parse(dic["Success"].ToString()) > 0)
                {
                    success = int.Parse(dic["Success"].ToString());
                }
                // There are three outcomes, and each alert calls WindowsClose. All succeeded gives
                // the OK message; nothing updated gives the none message. Any failure gives remsg
                // filled with the counts, e.g. 3 successes and 1 failure give {0}=3, {1}=1.
                if (success > 0 && fail == 0)
                {
                    ClientScript.RegisterStartupScript(GetType(), "ddd", "MessageBox.Alert('d','" + msg + "',WindowsClose);", true);
                    if (fname != null)
                    {
                        fname.Value = string.Empty;
                    }
                    context.Data = this.Page.ClientScript.Scripts;
                    return context;
                }
                else if (success == 0 && fail == 0)
                {
                    ClientScript.RegisterStartupScript(GetType(), "ddd", "MessageBox.Alert('d','" + nomsg + "',WindowsClose);", true);
                    if (fname != null)
                    {
                        fname.Value = string.Empty;
                    }
                    context.Data = this.Page.ClientScript.Scripts;
                    return context;
                }
                else
                {
                    //弹出成功失败的条数
                    ClientScript.RegisterStartupScript(GetType(), "ddd", "MessageBox.Alert('d','" + string.Format(remsg, success, fail) + "',WindowsClose);", true);
                    if (fname != null)
                    {
                        fname.Value = string.Empty;
                    }
                    context.Data = this.Page.ClientScript.Scripts;
                    return context;
                }
                
            }
            // Reached only when whereSql is empty. It registers an empty script and returns
            // without calling the service.
            ClientScript.RegisterStartupScript(GetType(), "eee", "", true);

            context.Data = this.Page.ClientScript.Scripts;
            return context;
        }
    }
}
