/*
 * Period-end execution step page with a single result label. The label starts with the placeholder
 * text "Label" and is published under the key lblResult.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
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
	public class PeriodExecute3 : NavigatorStepPage
	{
		readonly Label Label1=new Label {ID = "Label1", Text = "Label"};
		protected override void Page_PreLoad()
        {
            AddControls(Label1);
        }

		/// <summary>
		/// Completion is left entirely to the base step page.
		/// </summary>
		protected override void Page_LoadComplete(PageLoadContext context)
        {
			base.Page_LoadComplete(context);
        }

		protected override Dictionary<string, Control> CollectControls()
		{
            // The key lblResult differs from the field name Label1, and lookups go by the key.
            return new Dictionary<string, Control>
                   {                   
                       { "lblResult", Label1 }
                   };
		}
	}
}
