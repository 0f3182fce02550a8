// Stand-in for Ufida.T.EAP.NetJoin.Interface.INetJoinIPReporter, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.NetJoin.Interface
{
    public interface INetJoinIPReporter
    {
        bool CheckNetWork(int p0);

        void SendEnterpriseInfo(string recordOrgId);

        void IPReporting();

        bool CheckNetWork();
    }
}
