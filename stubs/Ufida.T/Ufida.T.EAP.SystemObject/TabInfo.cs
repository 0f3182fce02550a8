// Stand-in for Ufida.T.EAP.SystemObject.TabInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class TabInfo : Ufida.T.EAP.Domains.DTO
    {
        public bool Visible { get; set; }
        public bool AutoReDeploy { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public bool FootTab { get; set; }
        public dynamic ID { get; set; }
        public object OriginalTitle { get; set; }

        /// <summary>The tab's setting of the name (ReadOnly, allowUserDef, ...) as a dynamic field; null where none is set.</summary>
        public new object GetDynamicFieldValue(string p0)
        {
            return base.GetDynamicFieldValue(p0);
        }

        public bool IsAllowUDI { get; set; }
    }
}
