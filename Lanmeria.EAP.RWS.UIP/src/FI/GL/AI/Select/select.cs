/*
 * A page published as selectAJax whose pre-load and control collection are empty, leaving all its
 * behaviour to the base select page.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.GL.UIP.AI;
using Lanmeria.EAP.TSystem.Web.UI;
namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.Select
{
	[AjaxPro.AjaxNamespace("selectAJax")]
	public class select : BaseselectPage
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
