// Stand-in for Ufida.T.EAP.Privilege.Interface.ISaleQuotationService, which no part holds: written from its callers.

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ISaleQuotationService
    {
    }
}
