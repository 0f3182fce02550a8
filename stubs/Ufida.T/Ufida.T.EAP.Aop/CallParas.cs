// Stand-in for Ufida.T.EAP.Aop.CallParas, the parameters of a call to a service (the application server it goes to), which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CallParas
    {
        public CallParas()
        {
        }

        /// <summary>The parameters of a call to the application server at the host and port.</summary>
        public CallParas(string hostAndPort)
        {
            HostAndPort = hostAndPort;
        }

        public string HostAndPort { get; private set; }
    }
}
