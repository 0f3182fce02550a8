/*
 * Builds the page's controls in field initializers: a help div, a dropdown list without an add
 * button, a 370 by 350 pixel grid, two buttons that start hidden and a cancel button. Page_PreLoad
 * styles the help div and cancel button, then passes each control to AddControls. CollectControls
 * exposes the same six controls under string keys, and ViewName returns the view name string.
 */
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    using Base;
    using Base.Contexts;
    using TSystem.Web.UI;
    using TSystem.Web.UI.HtmlControls;
    using TSystem.Web.UI.WebControls;
    using Ufida.T.BAP.Web.Base;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.EAP.WebControls.Grid;
    using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;

    public class FunctionEnabledSet : TongPage
	{
		protected override void Page_PreLoad()
		{
            // Pins the help div 5px in from the top-right corner.
            helpDiv.AddStyle("position: absolute; right: 5px; top: 5px");
            
            AddControls(helpDiv);
            AddControls(DropDownComboList1);
            AddControls(FunctionEnabledGrid);
            AddControls(ButtonPre);
            AddControls(ButtonNext);
            // HtmlInputButton has no CssClass property, so its class is set through Attributes to
            // match the other buttons' classes.
            ButtonCancel.Attributes["class"] = "btn_normal big";
            AddControls(ButtonCancel);
		}

        protected override void Page_LoadComplete(PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}


		/// <summary>
		/// Two keys differ from the control IDs: the grid is under "grid" and the dropdown under
		/// "DropDownPanel".
		/// </summary>
		protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>
            {
                {"grid", FunctionEnabledGrid},
                {"ButtonPre", ButtonPre},
                {"ButtonNext", ButtonNext},
                {"helpDiv", helpDiv},
                {"ButtonCancel", ButtonCancel},
                {"DropDownPanel", DropDownComboList1}
            };
        }

        private readonly HtmlGenericControl helpDiv = new HtmlGenericControl("div") {ID = "helpDiv"};
	    private readonly DropDownComboList DropDownComboList1 = new DropDownComboList {ID = "DropDownComboList1", ShowAddButton = false };
        private readonly TongGrid FunctionEnabledGrid = new TongGrid { ID = "FunctionEnabledGrid", Width = new Unit("370px"), Height = new Unit("350px")};
        /// <summary>
        /// Nothing in this class makes either navigation button visible.
        /// </summary>
        private readonly Button ButtonPre = new Button { CssClass = "btn_normal big", ID = "ButtonPre", Visible = false };
        private readonly Button ButtonNext = new Button { CssClass = "btn_normal big", ID = "ButtonNext", Visible = false };
		private readonly HtmlInputButton ButtonCancel = new HtmlInputButton { ID = "ButtonCancel" };
        protected override string ViewName
        {
            get { return "SetupAccountFunctionEnabledSetView"; }
        }
    }
}
