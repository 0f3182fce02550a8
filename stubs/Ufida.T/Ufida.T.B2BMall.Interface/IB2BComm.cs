// Stand-in for Ufida.T.B2BMall.Interface.IB2BComm, which no part holds: written from its callers.
using System;

namespace Ufida.T.B2BMall.Interface
{
    public interface IB2BComm
    {
        dynamic GetCloudOrganizationID();

        bool OpenB2BMall(string orgId, out string info);

        void DisableCorpInB2B(object orgId, out string b2bExMsg);
    }
}
