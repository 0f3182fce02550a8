// Stand-in for Ufida.T.BAP.Web.ClientComponent.PageClientComponentContainer, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ClientComponent
{
    public class PageClientComponentContainer
    {
        public PageClientComponentContainer()
        {
        }

        public PageClientComponentContainer(object page)
        {
            throw new NotImplementedException();
        }
    }
}
