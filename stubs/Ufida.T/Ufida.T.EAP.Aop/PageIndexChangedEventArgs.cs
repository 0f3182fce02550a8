// Stand-in for Ufida.T.EAP.Aop.PageIndexChangedEventArgs, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class PageIndexChangedEventArgs : EventArgs
    {
        public int PageSize { get; set; }
        public int CurrentPageIndex { get; set; }
    }
}
