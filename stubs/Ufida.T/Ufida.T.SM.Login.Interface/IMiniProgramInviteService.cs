// Stand-in for Ufida.T.SM.Login.Interface.IMiniProgramInviteService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Login.Interface
{
    public interface IMiniProgramInviteService
    {
        void TransferToNotInvitedState();
    }
}
