// Stand-in for Ufida.T.EAP.GZQ.UIP.SendInvitationPageBase, the RWS page base of the collaboration cloud's invitations: the
// cloud is a server that can't be had here, so it is never reached; the users and people to invite are not rebuilt.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.GZQ.UIP
{
    public class SendInvitationPageBase : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public DataTable GetDataSource()
        {
            throw new NotImplementedException();
        }

        public DataTable GetPersonDataSource()
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the cloud answers: it can't be reached.</summary>
        public bool CheckConnection()
        {
            return false;
        }

        public void Invitation(List<Ufida.T.EAP.Privilege.UserDTO> users, bool isPerson)
        {
            throw new NotImplementedException();
        }
    }
}
