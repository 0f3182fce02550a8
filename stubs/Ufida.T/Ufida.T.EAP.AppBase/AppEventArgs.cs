// Stand-in for Ufida.T.EAP.AppBase.AppEventArgs, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.AppBase
{
    public class AppEventArgs : EventArgs
    {
        public AppEventArgs()
        {
        }

        public AppEventArgs(object vInfo)
        {
            throw new NotImplementedException();
        }
    }
}
