// Stand-in for Lanmeria.EAP.RWS.Base.Contexts.MrpPraWizardContex<T>, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public class MrpPraWizardContex<T>
    {
        public T MrpPraVoucher { get; set; }
        public string PraWinzardComputeSource { get; set; }
        public string MrpPraWinzardRunState { get; set; }
    }
}
