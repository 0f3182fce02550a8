// Stand-in for Ufida.T.LM.UIP.LMPrintElecOrderController, the electronic waybill print page's base, which no part holds:
// an RWS page whose InitWebValue would sign the print request for the logistics service, an outside server that isn't
// here, so the request's fields keep the values that the page gave them.
namespace Ufida.T.LM.UIP
{
    public class LMPrintElecOrderController : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public void AddControls(params object[] controls)
        {
            foreach (object control in controls)
            {
                base.AddControls(control);
            }
        }

        /// <summary>The signed request that the logistics service asks for: it can't be had here.</summary>
        public void InitWebValue()
        {
        }
    }
}
