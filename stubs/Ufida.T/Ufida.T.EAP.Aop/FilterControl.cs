// Stand-in for Ufida.T.EAP.Aop.FilterControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class FilterControl
    {
        private dynamic planItem;

        /// <summary>The plan's item that the filter shows; where it was built from its search's definition, an item of the
        /// values that its controls hold now (empty where none).</summary>
        public dynamic PlanItem
        {
            get
            {
                return planItem ?? new Ufida.T.EAP.QueryExt.DTO.SearchPlanItem
                {
                    BeginValue = Ufida.T.EAP.SearchControl.SimpleSearchControl.ValueOf(SearcherControl1) ?? string.Empty,
                    EndValue = Ufida.T.EAP.SearchControl.SimpleSearchControl.ValueOf(SearcherControl2) ?? string.Empty
                };
            }
            set { planItem = value; }
        }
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
