// Stand-in for Ufida.T.SCM.BusinessApplication.BusinessReturnCommandTypeEnum, which no part holds: written from its callers.

namespace Ufida.T.SCM.BusinessApplication
{
    public enum BusinessReturnCommandTypeEnum
    {
        Update
    }
}
