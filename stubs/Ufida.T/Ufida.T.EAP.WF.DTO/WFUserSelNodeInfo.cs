// Stand-in for Ufida.T.EAP.WF.DTO.WFUserSelNodeInfo, which no part holds: written from its callers.

namespace Ufida.T.EAP.WF.DTO
{
    public class WFUserSelNodeInfo
    {
    }
}
