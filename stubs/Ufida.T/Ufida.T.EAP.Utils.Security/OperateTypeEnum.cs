// Stand-in for Ufida.T.EAP.Utils.Security.OperateTypeEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.Utils.Security
{
    public enum OperateTypeEnum
    {
        IMPORT
    }
}
