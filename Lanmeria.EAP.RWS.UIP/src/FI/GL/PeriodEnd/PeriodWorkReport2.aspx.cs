/*
 * Period-end work-report step page that adds no controls of its own. Page_PreLoad is empty and
 * CollectControls returns an empty map, so the page's behaviour comes from NavigatorStepPage.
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
	public class PeriodWorkReport2 : NavigatorStepPage
	{
		protected override void Page_PreLoad()
        {
        }

		protected override void Page_LoadComplete(PageLoadContext context)
        {
			base.Page_LoadComplete(context);
        }

		protected override Dictionary<string, Control> CollectControls()
		{
            // Returns an empty map rather than null, so a caller gets a dictionary with no keys.
            return new Dictionary<string, Control>
                   {                   
                   };
		}
	}
}
