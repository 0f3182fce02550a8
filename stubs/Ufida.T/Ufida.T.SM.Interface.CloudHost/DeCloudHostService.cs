// Stand-in for the cloud host service (IDeCloudHost): keeps the purchase order's organisation in memory.
using System;

namespace Ufida.T.SM.Interface.CloudHost
{
    public class DeCloudHostService : IDeCloudHost
    {
        private Tuple<string, string, string, string> order = Tuple.Create(string.Empty, string.Empty, string.Empty, string.Empty);

        public void SaveOrderOrgInfo(string orgId, string cardNo, string cardCdKey, string userName)
        {
            order = Tuple.Create(orgId, cardNo, cardCdKey, userName);
        }

        /// <summary>Organisation, card, key and user of the order; empty strings where none is saved.</summary>
        public Tuple<string, string, string, string> GetOrderOrgInfo()
        {
            return order;
        }

        public void ClearOrderOrgInfo(string cardNo)
        {
            if (order.Item2 == cardNo)
            {
                order = Tuple.Create(string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }

        /// <summary>The terminal-client tool is a remote desktop host's: none runs here.</summary>
        public void RegisterTcToolIfRds()
        {
        }
    }
}
