// Stand-in for Ufida.T.SM.Interface.CloudHost.IDeCloudHost: the cloud host's record of the purchase order's organisation.
using System;

namespace Ufida.T.SM.Interface.CloudHost
{
    public interface IDeCloudHost
    {
        void SaveOrderOrgInfo(string orgId, string cardNo, string cardCdKey, string userName);

        Tuple<string, string, string, string> GetOrderOrgInfo();

        void ClearOrderOrgInfo(string cardNo);

        void RegisterTcToolIfRds();
    }
}
