// Stand-in for Lanmeria.EAP.RWS.Base.ConfigOrgPageBase, the RWS page base of the collaboration cloud's set-up page: the cloud
// (its connection, last connect time and sign-in address) is a server that can't be had here, so it is never reached.
using System;

namespace Lanmeria.EAP.RWS.Base
{
    public class ConfigOrgPageBase : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>Whether the signed-in user manages the account set in the cloud; no cloud says so here.</summary>
        public bool IsAccountManager { get; set; }

        public string GetRedirectUrl()
        {
            throw new NotImplementedException();
        }

        /// <summary>When the cloud application last connected: never.</summary>
        public DateTime? GetCSPLastConnectTime()
        {
            return null;
        }

        /// <summary>Whether the cloud application answers: it can't be reached.</summary>
        public bool CheckCSPAppConnection()
        {
            return false;
        }
    }
}
