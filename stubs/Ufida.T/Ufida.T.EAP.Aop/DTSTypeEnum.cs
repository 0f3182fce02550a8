// Stand-in for Ufida.T.EAP.Aop.DTSTypeEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum DTSTypeEnum
    {
        UserDataDict,
        Export,
        Input
    }
}
