// Stand-in for Ufida.T.EAP.Aop.CSPUrlManager, the addresses of the collaboration cloud's pages (signed for the account set
// and user): the cloud is a server that can't be had here, so no address of it is made; each asks for one is refused.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CSPUrlManager
    {
        /// <summary>The program's root address, to which the cloud's pages would lead back.</summary>
        private readonly string rootUrl;

        public CSPUrlManager()
        {
        }

        public CSPUrlManager(string p0)
        {
            rootUrl = p0;
        }

        private Exception Unreachable()
        {
            return new InvalidOperationException("The collaboration cloud can't be reached from " + rootUrl + ".");
        }

        public string GetUrlToMBForOperateCloudOrg()
        {
            throw Unreachable();
        }

        public string[] GetClientScriptDataArr(string code)
        {
            throw Unreachable();
        }

        public string GetUrlForOperateCloudOrg(int p0)
        {
            throw Unreachable();
        }

        public string getAppState()
        {
            throw Unreachable();
        }

        public string GetRegOrgPageRedirectUrl()
        {
            throw Unreachable();
        }
    }
}
