// Stand-in for Ufida.T.SM.UIP.TPerformanceContainer, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.UIP
{
    public class TPerformanceContainer
    {
        public object Page { get; set; }

        protected virtual void OnPreRender(EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
