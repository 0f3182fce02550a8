// Stand-in for Ufida.T.EAP.Aop.CloudAppStateEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum CloudAppStateEnum
    {
        CloseApp,
        Disabled,
        None,
        Not_Enabled,
        Normal,
        NotUsed
    }
}
