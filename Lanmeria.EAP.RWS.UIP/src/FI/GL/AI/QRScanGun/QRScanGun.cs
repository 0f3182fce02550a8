/*
 * A page published as QRScanGunAJax whose pre-load adds nothing and whose control collection is
 * empty, so all its behaviour comes from its base.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.GL.UIP.AI;
using Lanmeria.EAP.TSystem.Web.UI;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.QRScanGun
{
	[AjaxPro.AjaxNamespace("QRScanGunAJax")]
	public class QRScanGun : BaseQRScanGunPage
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
