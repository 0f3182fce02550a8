/*
 * A page published as redirectAJax that adds and collects no controls, so all its behaviour comes
 * from redirectPage.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.GL.UIP.AI;
using Lanmeria.EAP.TSystem.Web.UI;
namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.redirect
{
	[AjaxPro.AjaxNamespace("redirectAJax")]
	public class redirect : redirectPage
	{
		protected override void Page_PreLoad()
		{
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}

		protected override void CollectControls()
		{

		}
	}
}
