// Stand-in for Ufida.T.BAP.Web.UIControl.GridPager, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.UIControl
{
    public class GridPager
    {
        public string ID { get; set; }
        public int PageSize { get; set; }
    }
}
