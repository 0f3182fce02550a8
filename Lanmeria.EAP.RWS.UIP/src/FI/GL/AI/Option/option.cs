/*
 * A page published as optionAJax that collects no controls and leaves load completion to its base.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.GL.UIP.AI;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.Option
{
    [AjaxPro.AjaxNamespace("optionAJax")]
    public class option : BaseoptionPage
    {
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);


        }

        protected override void CollectControls()
        {
        }

    }
}
