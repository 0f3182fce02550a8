// Stand-in for Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Base.ObjectInfo
{
    public class ToolbarItemInfo
    {
        public bool Enable { get; set; }
        public bool HasEvent { get; set; }
        public dynamic Id { get; set; }
        public dynamic Text { get; set; }
        public bool Visible { get; set; }

        public System.Collections.Generic.List<ToolbarItemInfo> Items { get; set; }

        public string ShortKey { get; set; }

        public int UID { get; set; }
    }
}
