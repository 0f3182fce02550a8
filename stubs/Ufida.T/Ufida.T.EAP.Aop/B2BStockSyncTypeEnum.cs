// Stand-in for Ufida.T.EAP.Aop.B2BStockSyncTypeEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum B2BStockSyncTypeEnum
    {
        定时
    }
}
