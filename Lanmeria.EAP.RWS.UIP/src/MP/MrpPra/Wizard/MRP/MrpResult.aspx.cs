/*
 * Builds the MRP result shell page: a navigation bar, a header area and three tab items, MRP10,
 * MRP15 and MRP20. Each tab is hidden on its own when a system option is off or the user lacks
 * read rights for it. Page_PreLoad attaches the controls. Page_Load decides what is visible and
 * reads voucherID from the request. Page_LoadComplete then writes that id into the page element
 * whose Id is "VoucherID", so it relies on Page_Load having stored VoucherID first. MrpResultTest
 * applies the same tab rules without the navigation bar or header, and marks MRP10 as the active
 * tab.
 */
using System;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebController;
using System.Data.SqlClient;
using Ufida.T.EAP.DataMapping;
using Ufida.T.EAP.OqlExt;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.MP.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Util;
using Ufida.T.BAP.Common;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.SystemObject;
using Ufida.T.BAP.Common;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.DataMapping;
using Ufida.T.EAP.OqlExt;
using Ufida.T.EAP.OqlExt.Web;
using Ufida.T.EAP.XmlConfig;
using Ufida.T.EAP.Domains.Schemes;
using Ufida.T.EAP.WebControls.ColDesign;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.Service.VoucherCheckZZP;
using Ufida.T.EAP.DataMapping.SqlOql;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.EAP.MessageDefine;
using Ufida.T.SCM.Base;
using Ufida.T.SM.Helper;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;
using ICSharpCode.SharpZipLib.GZip;
using Ufida.T.UI.ClassResources;
using Ufida.T.FI.Base;
using AjaxPro;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP
{
    #region 主页面
    /// <summary>
    /// MRP结果主页面，包含导航条及MRP10、MRP15、MRP20页签
    /// </summary>
    [AjaxNamespace("MrpResult")]
    public class MrpResult : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        #region private变量定义
        /// <summary>
        /// 导航条
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl navigation = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div") { ID = "navigation" };
        /// <summary>
        /// 页面头部的div
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl voucherHead = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div") { ID = "voucherHead", Visible = true };
        /// <summary>
        /// 导航栏切换MRP10
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl MRP10Tab = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("li") { ID = "MRP10Tab" };
        /// <summary>
        /// 导航栏切换MRP15
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl MRP15Tab = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("li") { ID = "MRP15Tab" };
        /// <summary>
        /// 导航栏切换MRP20
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl MRP20Tab = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("li") { ID = "MRP20Tab" };
        /// <summary>
        /// 从url获得的单据Id
        /// </summary>
        private string _voucherID;
        #endregion
        #region 页面生命周期相关方法
        /// <summary>
        /// 在初始化完成后调用
        /// </summary>
        protected override void Page_PreLoad()
        {
            //---------------样式
            this.navigation.AddStyle("width:100%;text-align:center;height:73px;padding-bottom:5px;margin-bottom:5px;border-bottom: 8px solid #f2f6fd;");
            // The navigation bar gets a fixed 73px height and a thick bottom border, which sets it
            // apart from the header area added next.
            this.AddControls(this.navigation);
            this.voucherHead.AddStyle("width:100%;height:105px;");
            this.AddControls(this.voucherHead);
            this.AddControls(MRP10Tab);
            this.AddControls(MRP15Tab);
            this.AddControls(MRP20Tab);

            this.AddControls(this.MRP10Tab);
            this.AddControls(this.MRP15Tab);
            this.AddControls(this.MRP20Tab);

        }
        /// <summary>
        /// 从url获得的单据Id
        /// </summary>
        public string VoucherID { get { return _voucherID; } set { _voucherID = value; } }
        /// <summary>
        /// 加载页面，设置导航条及页签的显示
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The navigation check runs first, but it does not affect the tab checks below; these
            // run whatever the request's SourceType is.
            SetNavigationVisible();

            // Each tab check can only add display:none, so a tab that passes both its option test
            // and its rights test keeps the style it got in Page_PreLoad.
            SetMRP10TabUnVisable();
            SetMRP15TabUnVisable();
            SetMRP20TabUnVisable();
            //从url获得单据Id
            VoucherID = Server.UrlDecode(Request["voucherID"]);
        }
        /// <summary>
        /// 加载完成后将单据Id输出到页面
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // VoucherID holds whatever Page_Load decoded from the request, so this replacement
            // carries the id only when Page_Load ran before this method.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { 
                new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id="VoucherID",Text=VoucherID}
                } 
            );

            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// 处理从关联查询走过来的页面
        /// </summary>
        private void SetNavigationVisible()
        {
            string sourceType = Server.UrlDecode(Request["SourceType"]);
            // The comparison ignores case, so "fromassociation" also matches. A missing SourceType
            // compares unequal and leaves the bar visible.
            if ("FromAssociation".Equals(sourceType, StringComparison.OrdinalIgnoreCase))
            {
                this.navigation.Visible = false;
            }
        }
        /// <summary>
        /// 未启用选项或没有权限时隐藏MRP10页签
        /// </summary>
        private void SetMRP10TabUnVisable()
        {
            // The tab is hidden when the PS option is off. The MRP10 read-right check runs only
            // when the option is on, so failing either test hides the tab.
            bool unVisable = false;
            if (!SCMOption.PS())
            {
                unVisable = true;
            }
            else if (!SCMAuth.HaveFucAuth("MRP10", "Read"))
            {
                unVisable = true;
            }
            SetTabUnVisable(MRP10Tab, unVisable);
        }
        private void SetMRP15TabUnVisable()
        {
            // Same rule as MRP10, but the option tested is the SM "Manufacture" flag and the right
            // checked is MRP15 Read.
            bool unVisable = false;
            if (!SCMOption.GetBoolAccValue("SM", "Manufacture"))
            {
                unVisable = true;
            }
            else if (!SCMAuth.HaveFucAuth("MRP15", "Read"))
            {
                unVisable = true;
            }
            SetTabUnVisable(MRP15Tab, unVisable);
        }
        private void SetMRP20TabUnVisable()
        {
            // Same rule again, with the SM "OutSource" flag and the MRP20 Read right.
            bool unVisable = false;
            if (!SCMOption.GetBoolAccValue("SM", "OutSource"))
            {
                unVisable = true;
            }
            else if (!SCMAuth.HaveFucAuth("MRP20", "Read"))
            {
                unVisable = true;
            }
            SetTabUnVisable(MRP20Tab, unVisable);
        }
        private void SetTabUnVisable(Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlControl control, bool unVisable)
        {
            // Passing false does nothing; this method never clears a display value, so it cannot
            // make a tab visible again.
            if (unVisable)
            {
                // Setting display:none leaves the li element in the markup, so client script can
                // still find it by id while the browser does not draw it.
                control.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "none";
            }
        }
        #endregion
    }
    #endregion
    #region 暂未改动的
    /// <summary>
    /// This page keeps the tab rules of MrpResult, but it has no navigation bar or header and adds
    /// no VoucherID replacement when loading completes.
    /// </summary>
    public class MrpResultTest : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        #region private变量定义
        /// <summary>
        /// 导航栏页签
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl MRP10Tab = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("li") { ID = "MRP10Tab" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl MRP15Tab = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("li") { ID = "MRP15Tab" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl MRP20Tab = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("li") { ID = "MRP20Tab" };
        /// <summary>
        /// 从url获得的单据Id
        /// </summary>
        private string _voucherID;
        #endregion
        /// <summary>
        /// 在初始化完成后调用
        /// </summary>
        protected override void Page_PreLoad()
        {
            //---------------样式
            //--------默认选中MRP10Tab
            MRP10Tab.Attributes["class"] = "active";
            // MRP10Tab gets the "active" class before the tabs are added, so it starts selected
            // even if a later check hides it.
            this.AddControls(this.MRP10Tab);
            this.AddControls(this.MRP15Tab);
            this.AddControls(this.MRP20Tab);

        }
        /// <summary>
        /// 加载完成后调用
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// 从url获得的单据Id
        /// </summary>  
        public string VoucherID { get { return _voucherID; } set { _voucherID = value; } }
        /// <summary>
        /// 加载页面，设置页签的显示
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The checks run in the same order as in MrpResult: option first, then read right, for
            // MRP10, MRP15 and MRP20.
            SetMRP10TabUnVisable();
            SetMRP15TabUnVisable();
            SetMRP20TabUnVisable();
            //从url获得单据Id
            VoucherID = Server.UrlDecode(Request["voucherID"]);
        }

        private void SetMRP10TabUnVisable()
        {
            bool unVisable = false;
            if (!SCMOption.PS()) { unVisable = true; }
            else if (!SCMAuth.HaveFucAuth("MRP10", "Read")) { unVisable = true; }
            SetTabUnVisable(MRP10Tab, unVisable);
        }
        private void SetMRP15TabUnVisable()
        {
            bool unVisable = false;
            if (!SCMOption.GetBoolAccValue("SM", "Manufacture")) { unVisable = true; }
            else if (!SCMAuth.HaveFucAuth("MRP15", "Read")) { unVisable = true; }
            SetTabUnVisable(MRP15Tab, unVisable);
        }
        private void SetMRP20TabUnVisable()
        {
            bool unVisable = false;
            if (!SCMOption.GetBoolAccValue("SM", "OutSource")) { unVisable = true; }
            else if (!SCMAuth.HaveFucAuth("MRP20", "Read")) { unVisable = true; }
            SetTabUnVisable(MRP20Tab, unVisable);
        }
        /// <summary>
        /// This version takes an HtmlGenericControl instead of an HtmlControl; the effect is the
        /// same, and false still leaves the style as it is.
        /// </summary>
        private void SetTabUnVisable(Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl control, bool unVisable)
        {
            if (unVisable)
            {
                control.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "none";
            }
        }
    }
    #endregion

}
