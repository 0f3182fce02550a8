// Stand-in for Ufida.T.EAP.SystemObject.ToolButtonInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class ToolButtonInfo
    {
        public string Name { get; set; }
        public dynamic Title { get; set; }

        public string ToolTip { get; set; }
        public System.Collections.Generic.List<ToolButtonInfo> Items { get; set; }
        public dynamic ID { get; set; }

        public void SetData(System.Data.DataRow row)
        {
            throw new NotImplementedException();
        }
    }
}
