// Stand-in for Ufida.T.BAP.Web.ClientComponent.PageClientComponentContainer, which no part holds: the page that a client
// component (such as an ImageToolbar) registers its script on.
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
            Page = page as System.Web.UI.Page;
        }

        public System.Web.UI.Page Page { get; private set; }
    }
}
