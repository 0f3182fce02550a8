// Stand-in for Ufida.T.BAP.Web.UIControl.GridPager, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.UIControl
{
    public class GridPager
    {
        public string ID { get; set; }
        public int PageSize { get; set; }

        public bool CanSetPageSize { get; set; }
        public int GridIndex { get; set; }
        public event System.Action<object, Ufida.T.EAP.Aop.PageIndexChangedEventArgs> PageIndexChanged;
        public int TotalPage { get; set; }
        public int TotalCount { get; set; }
        public int PageIndex { get; set; }
    }
}
