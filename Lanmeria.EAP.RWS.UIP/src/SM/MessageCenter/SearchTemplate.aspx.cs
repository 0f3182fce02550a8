/*
 * Builds the search dialog for message templates: a simple search control plus filter, OK and
 * cancel buttons. Page_PreLoad adds all four controls and sets the OK and cancel texts from global
 * resources. Page_Load then sets the filter text and loads the search plan. Page_LoadComplete adds
 * text replacements for a resource string and the theme name. Each button acts only in client
 * script, so none of them posts back.
 */
namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.App_Code;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using Ufida.T.EAP.QueryExt.DTO;
    using Ufida.T.EAP.SearchControl;

    public class SearchTemplate : BasePage
    {
        /// <summary>
        /// The client script of the Fliter button looks this control up as
        /// window['MsgTemplateSearchControl'], so the ID must stay equal to that key.
        /// </summary>
        private readonly SimpleSearchControl MsgTemplateSearchControl = new SimpleSearchControl()
        {
            ID = "MsgTemplateSearchControl",
            SearchName = "searchmsgtemplate",
            Align = HorizontalAlign.Right,
            SearchStyle = SearchStyle.SimpleSearch,
            Width = Unit.Percentage(100.0),
            Height = Unit.Pixel(95)
        };

        /// <summary>
        /// The script opens the search control's filter-set window and returns false, which cancels
        /// the postback.
        /// </summary>
        private readonly Button Fliter = new Button()
        {
            CssClass = "btn_normal big",
            ID = "Fliter",
            OnClientClick = "javascript:window['MsgTemplateSearchControl'].ShowFilterSetWindow();return false;"
        };

        /// <summary>
        /// ClickOk is a client-side function. The trailing return false keeps the button from
        /// posting the page.
        /// </summary>
        private readonly Button SimpleSearch = new Button()
        {
            CssClass = "btn_normal big",
            ID = "SimpleSearch",
            AccessKey = "o",
            OnClientClick = "ClickOk();return false;",
        };
        /// <summary>
        /// Closes the dialog in the browser. No server code runs for this button.
        /// </summary>
        private readonly Button btCancle = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btCancle",
            AccessKey = "c",
            OnClientClick = "javascript:window.close();"
        };
        protected override void Page_PreLoad()
        {
            // The search control is added here, in PreLoad, so it is already in place when
            // Page_Load calls LoadSearchPlan on it.
            AddControls(new Control[] { MsgTemplateSearchControl });

            Fliter.AddStyle("float: left");
            AddControls(new Control[] { this.Fliter });

            SimpleSearch.Text = GetGlobalResourceObject("Common", "CommonOK");
            SimpleSearch.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(new Control[] { this.SimpleSearch });

            btCancle.Text = GetGlobalResourceObject("Common", "CommonCancel");
            btCancle.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            AddControls(new Control[] { btCancle });
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each Id is the literal text of an expression, and Text holds its evaluated value.
            // The Id must stay exactly as written, character for character, so each pair still
            // lines up.
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0123\").ToString()",Text = GetGlobalResourceObject("MessageCenter","msgcenter0123").ToString() },
                new ReplaceTextResult(){Id="ThemeName",Text=base.ThemeName}
            });
            // The results are added before the base call, which receives the same context.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Fliter.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0124").ToString();

            // Depends on the control having been added in Page_PreLoad.
            MsgTemplateSearchControl.LoadSearchPlan();
        }
    }
}
