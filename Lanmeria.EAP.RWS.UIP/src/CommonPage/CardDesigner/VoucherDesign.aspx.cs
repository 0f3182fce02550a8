/*
 * Code-behind for a voucher design page whose methods can be called from client script through
 * AjaxPro. Page_Load registers the class for those calls, stops with the session error handler if
 * the current user is not logged in, and on the first request applies control CSS. LoadTreeNodes
 * fetches a table of tree rows from the voucher design service for the selected value and maps
 * each row to a TreeNodeInfo. ParseTreeNodeInfo builds one node from a VoucherInfo, either as a
 * module root or as a single voucher.
 */
using System;
using System.Web;
using System.Web.UI;
using Lanmeria.EAP.RWS.UIP.App_Code;
using System.Collections.Generic;

using Ufida.T.BAP.Web.Base;
using Ufida.T.UIP.Base.Controls;
using System.Data;
using Ufida.T.EAP.SystemObject;
using Newtonsoft.Json;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    [AjaxPro.AjaxNamespace("DragDesign_VoucherDesign")]
    public class VoucherDesign : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        protected string strVoucherName = string.Empty;
        VoucherInfo voucherInfo;
        /// <summary>
        /// Static, so one service instance is obtained when the type is first used and is shared by
        /// every request.
        /// </summary>
        public static Ufida.T.EAP.Interface.IVoucherService vouService = (Ufida.T.EAP.Interface.IVoucherService)Ufida.T.EAP.Aop.ServiceFactory.getService();
        protected override void Page_PreLoad()
        {

        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the login check, on postbacks as well as first loads.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(VoucherDesign));

            // If User is not a UserInfo, the cast yields null and reading IsLogin throws, which
            // the catch below also sends to the exception handler.
            try
            {
                //判断当前用户是否还处于登陆状态，否则显示未登陆页面
                if (!(Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo).IsLogin)
                {
                    throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }
            }
            catch (Exception exp)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exp).Handle(this);
                // Returning here skips the CSS registration for users who are not logged in.
                return;
            }

            if (!this.IsPostBack)
            {
                Lanmeria.EAP.RWS.UIP.App_Code.BasePage page = new Lanmeria.EAP.RWS.UIP.App_Code.BasePage();
                page.RegCtlCss(this);
            }
        }
        /// <summary>
        /// 加载或者刷新树，只需要请求树节点的基本信息，不需要节点属性字段明细信息
        /// </summary>
        /// <param name="value">所选择用户权限名称</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string value)
        {
            Ufida.T.EAP.DataStruct.Context.UserInfo user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            // Throws a SessionException to the Ajax caller, since there is no page to redirect
            // here.
            if (user == null || !user.IsLogin)
            {
                throw new Ufida.T.EAP.ErrorInfo.SessionException();
            }
            List<TreeNodeInfo> nodes = new List<TreeNodeInfo>();
            Ufida.T.EAP.Interface.IVoucherDesignService IVD = (Ufida.T.EAP.Interface.IVoucherDesignService)Ufida.T.EAP.Aop.ServiceFactory.getService();
            DataTable tb = IVD.getAllVoucherTreeByNode(-1, string.Empty, value);
            // A null table returns null rather than an empty list, so the client must handle both.
            if (tb == null)
            {
                return null;
            }
            foreach (DataRow row in tb.Rows)
            {
                TreeNodeInfo tmpNode = new TreeNodeInfo();
                tmpNode.Text = row["Text"].ToString();
                tmpNode.Value = row["Value"].ToString();
                // Convert.ToBoolean throws on DBNull or on text other than "true" or "false".
                tmpNode.IsLeaf = Convert.ToBoolean(row["IsLeaf"]);
                nodes.Add(tmpNode);
            }
            return nodes;
        }

        private TreeNodeInfo ParseTreeNodeInfo(VoucherInfo VI, bool isRoot)
        {
            TreeNodeInfo nodeinfo = new TreeNodeInfo();
            if (isRoot)
            {
                // Module "12" gives the value "12#root", which keeps root values apart from
                // voucher nodes, whose value is the trimmed name.
                nodeinfo.Value = VI.GetFieldValue("ModuleID").ToString() + "#root";
                nodeinfo.Text = VI.GetFieldValue("ModuleTitle").ToString();
            }
            else
            {
                nodeinfo.Value = ((Ufida.T.EAP.Domains.DTO)VI).Name.Trim();
                nodeinfo.Text = VI.Title.ToString();
            }
            return nodeinfo;
        }
    }

    public class VoucherModule
    {
        public string ModuleID;
        public string ModuleName;
        public string ModuleTitle;
        public string NodeParent;
        public string NodeLevel;
        public string NodeIndexOrder;
    }
}
