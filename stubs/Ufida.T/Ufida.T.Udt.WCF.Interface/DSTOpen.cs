// Stand-in for the e-commerce connector's opening service (IDSTOpen): the connector is an outside server that is not
// rebuilt; this keeps, in memory, which organizations have opened each connector product (a product is open while one has).
using System.Collections.Generic;

namespace Ufida.T.Udt.WCF.Interface
{
    public class DSTOpen : IDSTOpen
    {
        // The organizations that have the product open, by product.
        private readonly Dictionary<string, HashSet<string>> opened = new Dictionary<string, HashSet<string>>();

        public bool IsOpen(string product)
        {
            lock (opened)
            {
                HashSet<string> orgs;
                return opened.TryGetValue(product, out orgs) && orgs.Count > 0;
            }
        }

        public dynamic OpenOrCloseDSTByOrgID(string orgId, string action, out string message)
        {
            return OpenOrClose("tdst", orgId, action, out message);
        }

        public dynamic OpenOrCloseDSTALBBByOrgID(string orgId, string action, out string message)
        {
            return OpenOrClose("tdst1688", orgId, action, out message);
        }

        public bool OpenOrCloseDST2ByOrgID(string orgId, string action, ref string msg)
        {
            return OpenOrClose("tdst2.0", orgId, action, out msg);
        }

        private bool OpenOrClose(string product, string orgId, string action, out string message)
        {
            message = string.Empty;
            if (string.IsNullOrEmpty(orgId))
            {
                message = "orgId";
                return false;
            }
            lock (opened)
            {
                HashSet<string> orgs;
                if (!opened.TryGetValue(product, out orgs))
                {
                    opened[product] = orgs = new HashSet<string>();
                }
                if (action == "open")
                {
                    orgs.Add(orgId);
                }
                else
                {
                    orgs.Remove(orgId);
                }
            }
            return true;
        }
    }
}
