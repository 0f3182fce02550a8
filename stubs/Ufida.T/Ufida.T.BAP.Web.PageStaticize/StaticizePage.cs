// Stand-in for Ufida.T.BAP.Web.PageStaticize.StaticizePage, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.PageStaticize
{
    public class StaticizePage
    {
        protected virtual void Extend()
        {
            throw new NotImplementedException();
        }
    }
}
