// Stand-in for Ufida.T.EAP.Aop.FilterControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class FilterControl
    {
        public dynamic PlanItem { get; set; }
        public object SearcherControl1 { get; set; }
        public object SearcherControl2 { get; set; }

        private bool visible = true;

        /// <summary>Whether the filter shows: hiding it hides its controls.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                foreach (var control in new[] { SearcherControl1, SearcherControl2 })
                {
                    if (control is System.Web.UI.Control)
                    {
                        ((System.Web.UI.Control)control).Visible = value;
                    }
                }
            }
        }
    }
}
