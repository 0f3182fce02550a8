/*
 * A page published as SyncInfoAJax that adds and collects no controls; load completion runs only
 * the base logic.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.GL.UIP.AI;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.SyncInfo
{
	[AjaxPro.AjaxNamespace("SyncInfoAJax")]
	public class SyncInfo : BaseSyncInfoPage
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
