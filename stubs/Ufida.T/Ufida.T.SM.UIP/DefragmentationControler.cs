// Stand-in for Ufida.T.SM.UIP.DefragmentationControler, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.UIP
{
    public class DefragmentationControler
    {
        public object Page { get; set; }

        protected virtual void OnPreRender(EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
