// Stand-in for Ufida.T.EAP.Aop.AccountCharacterEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum AccountCharacterEnum
    {
        Accounting,
        Trade,
        UNKNOW,
        NETUF
    }
}
