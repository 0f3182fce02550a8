// Stand-in for Ufida.T.EAP.DataStruct.Context.ToolbarItemInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ToolbarItemInfo
    {
        public bool HasEvent { get; set; }
        public string Id { get; set; }
        public string Text { get; set; }
        public string ShortKey { get; set; }
        public bool Visible { get; set; }
        public bool Enable { get; set; }
        public int UID { get; set; }
    }
}
