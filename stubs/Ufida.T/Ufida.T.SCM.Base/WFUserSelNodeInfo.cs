// Stand-in for Ufida.T.SCM.Base.WFUserSelNodeInfo, which no part holds: written from its callers.

namespace Ufida.T.SCM.Base
{
    public class WFUserSelNodeInfo
    {
    }
}
