// Stand-in for Ufida.T.EAP.Aop.ClearMode, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum ClearMode
    {
        AutoConfirm,
        Confirm
    }
}
