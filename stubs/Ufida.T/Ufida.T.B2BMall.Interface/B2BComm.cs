// Stand-in for the B2B mall's link to the account set's cloud organisation (IB2BComm): the mall is a server that can't be
// had here, so which organisations have opened their mall is kept in memory. An organisation is opened only where it is
// the one that the account set joined, as the cloud state says (the collaboration cloud: none here).
using System;
using System.Collections.Generic;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.EAP.Aop;

namespace Ufida.T.B2BMall.Interface
{
    public class B2BComm : IB2BComm
    {
        private static readonly HashSet<string> openedOrgs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The cloud organisation that the account set joined, or null.</summary>
        public dynamic GetCloudOrganizationID()
        {
            return ServiceFactory.getService<ICloudAppService>().GetCloudOrgId();
        }

        public bool OpenB2BMall(string orgId, out string info)
        {
            string joined = Convert.ToString(GetCloudOrganizationID());
            if (string.IsNullOrEmpty(joined))
            {
                info = "No cloud organisation has been joined: the B2B mall can't be opened.";
                return false;
            }
            if (!string.Equals(joined, orgId, StringComparison.OrdinalIgnoreCase))
            {
                info = "The organisation " + orgId + " is not the one that the account set joined.";
                return false;
            }
            lock (openedOrgs)
            {
                openedOrgs.Add(orgId);
            }
            info = string.Empty;
            return true;
        }

        public void DisableCorpInB2B(object orgId, out string b2bExMsg)
        {
            lock (openedOrgs)
            {
                openedOrgs.Remove(Convert.ToString(orgId) ?? string.Empty);
            }
            b2bExMsg = string.Empty;
        }
    }
}
