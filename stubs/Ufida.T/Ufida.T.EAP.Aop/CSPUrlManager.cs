// Stand-in for Ufida.T.EAP.Aop.CSPUrlManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CSPUrlManager
    {
        public CSPUrlManager()
        {
        }

        public CSPUrlManager(string p0)
        {
            throw new NotImplementedException();
        }

        public string GetUrlToMBForOperateCloudOrg()
        {
            throw new NotImplementedException();
        }

        public string[] GetClientScriptDataArr(string code)
        {
            throw new NotImplementedException();
        }

        public string GetUrlForOperateCloudOrg(int p0)
        {
            throw new NotImplementedException();
        }

        public string getAppState()
        {
            throw new NotImplementedException();
        }

        public string GetRegOrgPageRedirectUrl()
        {
            throw new NotImplementedException();
        }
    }
}
