/*
 * Builds a modal search dialog with three tabs, each holding a SimpleSearchControl, plus Search,
 * Append and Cancel buttons. Server logic comes from a controller created by reflection;
 * CollectControls hands it the controls under fixed keys. Each search control has a lazily created
 * SearchControlManager bound to its own scheme name. Search_Click clears four ArapCancel session
 * entries, then saves all three searches. Append_Click saves them without clearing. Each returns a
 * startup script that sets the dialog's returnValue to "ok" or "append" and hides the modal.
 */
using AjaxPro;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.BAP.Web.Base;



using Ufida.T.EAP.SearchControl;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.FI.ARAP.ArapCancel
{
    public class ArapCancelSetSearch : Ufida.T.BAP.Web.Base.TongPage
	{
		#region - Web 窗体设计器生成的代码 -
		/// <summary>
		/// MultiPageID links the tabs to the RadMultiPage1 container; SelectedIndex 0 opens on the
		/// first tab added.
		/// </summary>
		private readonly Ufida.T.EAP.WebControls.TabStrip RadTabStrip1;
		private readonly Ufida.T.EAP.WebControls.Tab tabTableHeader;
		private readonly Ufida.T.EAP.WebControls.Tab tabTableBody;
		private readonly Ufida.T.EAP.WebControls.Tab tabTableFooter;
		private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl CommonSearchControl1;
		private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl CommonSearchControl2;
		private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl CommonSearchControl3;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Search;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Append;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Cancel;
		
		//<auto_generated/>

        protected override void Page_PreLoad()
		{
					this.RadTabStrip1.Attributes["autopostback"] = "false";
			// Tabs are added in header, body, footer order, which fixes their index order.
			this.RadTabStrip1.Tabs.Add(tabTableHeader);
			this.RadTabStrip1.Tabs.Add(tabTableBody);
			this.RadTabStrip1.Tabs.Add(tabTableFooter);
			this.AddControls(RadTabStrip1);
						this.RadTabStrip1.MustRenderHtml= false;
			this.AddControls(CommonSearchControl1);
			this.AddControls(CommonSearchControl2);
			this.AddControls(CommonSearchControl3);
			this.AddControls(Search);
			this.AddControls(Append);
			this.AddControls(Cancel);
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
					// Replaces the text with Id "Resources:Report,Report3047" by that resource
					// string from the Report resources.
					context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="Resources:Report,Report3047", Text = this.GetGlobalResourceObject("Report", "Report3047")});

			base.Page_LoadComplete(context);
		}
		#endregion

        /// <summary>
        /// The controller context's View is this page.
        /// </summary>
        protected override ControllerContext GetControllerContext()
        {
            return new ControllerContext { View = this };
        }

        protected override IController GetController(ControllerContext ctx)
        {
            // Always uses the default controller.
            return GetDefaultController(ctx);
        }

        protected override IController GetDefaultController(ControllerContext ctx)
        {
            // Loads the assembly by name and creates the controller by its full type name.
            // Assembly.Load throws if the assembly is absent, and the as-cast yields null if no
            // such type exists or it is not an IController.
            return Assembly.Load("Ufida.T.ARAP.UIP_RWS").CreateInstance("Ufida.T.ARAP.UIP.ArapCancelSetSearchController") as IController;
        }

        /// <summary>
        /// The keys are the names the controller uses to reach each control.
        /// </summary>
        protected override Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            return new Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control>
            {
                {"searchControl1", CommonSearchControl1},{"searchControl2", CommonSearchControl2},{"searchControl3", CommonSearchControl3},{"search", Search}, {"append", Append}, {"cancel", Cancel}
            };
        }

        /// <summary>
        /// View name reported to the base page.
        /// </summary>
        protected override string ViewName
        {
            get { return "voucherSearchView"; }
        }

        #region 页面控件初始化
        /// <summary>
        /// Each manager is created on first access and then reused for the page instance. Managers
        /// 1, 2 and 3 bind CommonSearchControl1, 2 and 3 to the schemes ARAP_ArapCancelSetSearch01,
        /// 02 and 03.
        /// </summary>
        private SearchControlManager searchManager;
        protected SearchControlManager SearchManager
        {
            get
            {
                if (searchManager == null)
                {
                    searchManager = new SearchControlManager(CommonSearchControl1, "ARAP_ArapCancelSetSearch01", Ufida.T.EAP.QueryExt.DTO.SearchStyle.SearchLayout);
                }
                return searchManager;
            }
        }
        private SearchControlManager searchManager2;
        protected SearchControlManager SearchManager2
        {
            get
            {
                if (searchManager2 == null)
                {
                    searchManager2 = new SearchControlManager(CommonSearchControl2, "ARAP_ArapCancelSetSearch02", Ufida.T.EAP.QueryExt.DTO.SearchStyle.SearchLayout);
                }
                return searchManager2;
            }
        }
        private SearchControlManager searchManager3;
        protected SearchControlManager SearchManager3
        {
            get
            {
                if (searchManager3 == null)
                {
                    searchManager3 = new SearchControlManager(CommonSearchControl3, "ARAP_ArapCancelSetSearch03", Ufida.T.EAP.QueryExt.DTO.SearchStyle.SearchLayout);
                }
                return searchManager3;
            }
        }


        #endregion


        #region 按钮事件处理函数
        /// <summary>
        /// ProcessPostData runs the lambda on the posted data and returns the context, whose Data
        /// carries the registered scripts back to the client.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext Search_Click()
        {
            return this.ProcessPostData(
                      ctx =>
                      {
                          // The four ArapCancel session entries are set to null before saving, so
                          // state kept from an earlier search does not carry into the new one.
                          Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["ArapCancel_DTO"] = null;
                          Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["ArapCancel_firstCount"] = null;
                          Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["ArapCancel_secondCount"] = null;
                          Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["ArapCancel_ID"] = null;
                          SaveSearch();
                          // The startup script sets returnValue to "ok" and hides the modal dialog
                          // that hosts this frame.
                          ClientScript.RegisterStartupScript(GetType(), string.Empty, "returnValue='ok';frameElement.modalDialog.modal('hide');");
                          ctx.Data = Page.ClientScript.Scripts;
                      });
        }
        /// <summary>
        /// Unlike Search_Click, this leaves the ArapCancel session entries in place and returns
        /// "append".
        /// </summary>
        [AjaxMethod]
        public PageLoadContext Append_Click()
        {
            return this.ProcessPostData(
                ctx =>
                {
                    SaveSearch();
                    ClientScript.RegisterStartupScript(GetType(), string.Empty, "returnValue='append';frameElement.modalDialog.modal('hide');");
                    ctx.Data = Page.ClientScript.Scripts;
                });
        }

        /// <summary>
        /// Saves the three searches in order; each property access creates its manager if needed.
        /// </summary>
        void SaveSearch()
        {
            SearchManager.SaveCommonSearch();
            SearchManager2.SaveCommonSearch();
            SearchManager3.SaveCommonSearch();
        }
        #endregion

		#region - 构造函数 -

		public ArapCancelSetSearch()
		{
			RadTabStrip1=new Ufida.T.EAP.WebControls.TabStrip()
			{ID = "RadTabStrip1",
Skin = "Ufida",
MultiPageID = "RadMultiPage1",
SelectedIndex = 0,
Align = Ufida.T.EAP.WebControls.TabStripAlign.Left,
Width = Unit.Parse("100%"),
Height = Unit.Parse("100%"),
BorderWidth = Unit.Parse("0px"),
BackColor = ColorTranslator.FromHtml("#f9f9f9")
};
			// Each tab's Value names the section it stands for, and its Text is a fixed caption,
			// not a resource.
			tabTableHeader=new Ufida.T.EAP.WebControls.Tab()
			{ID = "tabTableHeader",
Text = "公共条件",
Width = Unit.Parse("70px"),
Value = "TableHeader"
};
			tabTableBody=new Ufida.T.EAP.WebControls.Tab()
			{ID = "tabTableBody",
Text = "收付款单",
Width = Unit.Parse("70px"),
Value = "TableBody"
};
			tabTableFooter=new Ufida.T.EAP.WebControls.Tab()
			{ID = "tabTableFooter",
Text = "核销单据",
Width = Unit.Parse("70px"),
Value = "TableFooter"
};
			// The three search controls share the same settings, including IsFilterSetByGET, and
			// differ only in ID.
			CommonSearchControl1=new Ufida.T.EAP.SearchControl.SimpleSearchControl()
			{ID = "CommonSearchControl1",
LayoutStyle = Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.Right,
IsAutoValidation = true,
Align = HorizontalAlign.Center,
SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.SearchLayout,
Visible = true,
IsFilterSetByGET = true,
Width = new Unit("428px"),
Height = new Unit("361px")
};
			CommonSearchControl2=new Ufida.T.EAP.SearchControl.SimpleSearchControl()
			{ID = "CommonSearchControl2",
LayoutStyle = Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.Right,
IsAutoValidation = true,
Align = HorizontalAlign.Center,
SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.SearchLayout,
Visible = true,
IsFilterSetByGET = true,
Width = new Unit("428px"),
Height = new Unit("361px")
};
			CommonSearchControl3=new Ufida.T.EAP.SearchControl.SimpleSearchControl()
			{ID = "CommonSearchControl3",
LayoutStyle = Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.Right,
IsAutoValidation = true,
Align = HorizontalAlign.Center,
SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.SearchLayout,
Visible = true,
IsFilterSetByGET = true,
Width = new Unit("428px"),
Height = new Unit("361px")
};
			// Buttons use TabIndex 2001–2003 and access keys O, A and C. Their client handlers
			// return a value that decides whether the click goes on.
			Search=new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
			{CssClass = "btn_normal big",
ID = "Search",
TabIndex = 2001,
AccessKey = "O",
OnClientClick = "return $$OkClick();"
};
			Append=new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
			{CssClass = "btn_normal big",
ID = "Append",
TabIndex = 2002,
AccessKey = "A",
OnClientClick = "return $$AppendClick();"
};
			Cancel=new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
			{CssClass = "rightButton btn_normal big",
ID = "Cancel",
TabIndex = 2003,
AccessKey = "C",
OnClientClick = "return $$CancelClick();"
};
		}
		#endregion
	}
}
