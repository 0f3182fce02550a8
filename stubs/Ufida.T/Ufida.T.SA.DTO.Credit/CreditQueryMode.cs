// Stand-in for Ufida.T.SA.DTO.Credit.CreditQueryMode, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO.Credit
{
    public enum CreditQueryMode
    {
        Customer,
        Clerk
    }
}
