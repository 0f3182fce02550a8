// Stand-in for Ufida.T.EAP.Aop.CloudAppAuthStateEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum CloudAppAuthStateEnum
    {
        Authed
    }
}
