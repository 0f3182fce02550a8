// Stand-in for Ufida.T.EAP.Aop.AccountType, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum AccountType
    {
        IndividualProprietorship,
        OTHEROPERATOR,
        SIGMAACCOUNT
    }
}
