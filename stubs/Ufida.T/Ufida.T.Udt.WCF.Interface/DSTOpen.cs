// Stand-in for the e-commerce connector's opening service (IDSTOpen): the connector is an outside server that is not
// rebuilt; this keeps, in memory, which connector products each organization has opened or closed.
using System.Collections.Generic;

namespace Ufida.T.Udt.WCF.Interface
{
    public class DSTOpen : IDSTOpen
    {
        private readonly HashSet<string> opened = new HashSet<string>();

        public bool IsOpen(string product)
        {
            lock (opened)
            {
                return opened.Contains(product);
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
                if (action == "open")
                {
                    opened.Add(product);
                }
                else
                {
                    opened.Remove(product);
                }
            }
            return true;
        }
    }
}
