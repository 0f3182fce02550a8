// Stand-in for Ufida.T.BAP.Web.Base.TreeNodeInfo, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Base
{
    public class TreeNodeInfo
    {
        public string Text { get; set; }
        public string Value { get; set; }
        public bool IsLeaf { get; set; }
        public Dictionary<string, object> Attributes { get; set; } = new Dictionary<string, object>();
        public string ImageUrl { get; set; }
        public List<TreeNodeInfo> Items { get; set; } = new List<TreeNodeInfo>();

        public string Level { get; set; }
    }
}
