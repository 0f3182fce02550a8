// Stand-in for Ufida.T.LM.UIP.LMTraceController, the logistics trace page's base, which no part holds: an RWS page whose
// InitWebValue would fill the logistics organisations and waybills from the logistics service, an outside server that
// isn't here, so the page opens with its empty query form.
namespace Ufida.T.LM.UIP
{
    public class LMTraceController : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public void AddControls(params object[] controls)
        {
            foreach (object control in controls)
            {
                base.AddControls(control);
            }
        }

        /// <summary>The values that the logistics service gives the page: none can be had here.</summary>
        public void InitWebValue()
        {
        }
    }
}
