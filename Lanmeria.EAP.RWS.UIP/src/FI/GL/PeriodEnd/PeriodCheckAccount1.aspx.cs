/*
 * Step page for the period-end account check. It creates eight labels, adds them in Page_PreLoad
 * and publishes them to the inherited navigator-step logic through CollectControls. Only the title
 * label gets a font size here, and none of the labels receive text in this class.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.Html;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Core;
using Lanmeria.EAP.RWS.Base.Pages;
using System.Web;
using Ufida.T.BAP.FA.UIP.FAManagement.Logic;
using  Ufida.T.BAP.Web.Navigator;
using Ufida.T.BAP.Web.Util;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.PeriodEnd
{
	public class PeriodCheckAccount1 : NavigatorStepPage
	{
		readonly Label lblTite=new Label {ID = "lblTite"};
        readonly Label lblInventory = new Label { ID = "lblInventory" };
        readonly Label lblAqSearch = new Label { ID = "lblAqSearch" };
        readonly Label lblDistribute = new Label { ID = "lblDistribute" };
        readonly Label lblResult = new Label { ID = "lblResult" };
        readonly Label lblSuggestion = new Label { ID = "lblSuggestion" };
        readonly Label lblBankcheck = new Label { ID = "lblBankcheck" };
        readonly Label lblAsset = new Label { ID = "lblAsset" };
		protected override void Page_PreLoad()
        {
            // The Medium size sets the title apart from the other labels, which keep the default
            // size.
            lblTite.Font.Size = new FontUnit("Medium");
            AddControls(lblTite);
            AddControls(lblInventory);
            AddControls(lblAqSearch);
            AddControls(lblDistribute);
            AddControls(lblResult);
            AddControls(lblSuggestion);
            AddControls(lblBankcheck);
            AddControls(lblAsset);
        }

		protected override void Page_LoadComplete(PageLoadContext context)
        {
			base.Page_LoadComplete(context);
        }

		/// <summary>
		/// Each label is offered under a key equal to its ID, except the title. Its ID is lblTite
		/// while its key is lblTitle, so lookups must use the key spelling.
		/// </summary>
		protected override Dictionary<string, Control> CollectControls()
		{
            return new Dictionary<string, Control>
                   {                   
                       { "lblInventory", lblInventory },
                       { "lblAqSearch", lblAqSearch },
                       { "lblDistribute", lblDistribute },
                       { "lblResult", lblResult },
                       { "lblSuggestion", lblSuggestion },
                       { "lblTitle", lblTite },
                       { "lblBankcheck", lblBankcheck },
                       { "lblAsset", lblAsset }
                   };
		}
	}
}
