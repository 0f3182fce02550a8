// Stand-in for Ufida.T.SM.MessageCenter.DTO.SendState, which no part holds: written from its callers.

using Ufida.T.MP.DTO;

namespace Ufida.T.SM.MessageCenter.DTO
{
    public enum SendState
    {
        Submit,
        UnSubmit,
        Generate,
        Delete,
        SendToMaker,
        SendToAuditor,
        Create,
        Approve,
        Complete,
        Save,
        Audit
    }
}
