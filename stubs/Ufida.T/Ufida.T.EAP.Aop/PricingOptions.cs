// Stand-in for Ufida.T.EAP.Aop.PricingOptions, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public class PricingOptions
    {
    }
}
