// Stand-in for Ufida.T.EAP.SearchControl.SimpleSearchControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SearchControl
{
    public class SimpleSearchControl : global::Lanmeria.EAP.TSystem.Web.UI.Control
    {
        public string ID { get; set; }
        public dynamic LayoutStyle { get; set; }
        public bool IsAutoValidation { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign Align { get; set; }
        public dynamic SearchStyle { get; set; }
        public bool Visible { get; set; }
        public bool IsFilterSetByGET { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height { get; set; }
        public System.Drawing.Color BackColor { get; set; }
        public string CssClass { get; set; }
        public string SearchName { get; set; }
        public int LayoutColumns { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit ControlWidth { get; set; }

        public System.Web.UI.AttributeCollection Attributes { get; } = new System.Web.UI.AttributeCollection(new System.Web.UI.StateBag());

        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }

        public event EventHandler AfterBindSearchPlan;
        public System.Collections.Generic.Dictionary<string, dynamic> FilterControls { get; set; }
        public bool Enabled { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit TitleWidth { get; set; }
        public string SearchPlanSQLWhere { get; set; }

        public void ClearFilterControlValue()
        {
            throw new NotImplementedException();
        }

        public object FindControl(string minDateCtrlName)
        {
            throw new NotImplementedException();
        }

        /// <summary>Binds the control's search plan (none is kept here) and tells those that wait for it.</summary>
        public void LoadSearchPlan()
        {
            if (AfterBindSearchPlan != null)
            {
                AfterBindSearchPlan(this, EventArgs.Empty);
            }
        }

        public void SetAsCurrentPlan()
        {
            throw new NotImplementedException();
        }

        public void LoadSearchPlan(string searchName, object unionSearch)
        {
            throw new NotImplementedException();
        }

        public bool MustRenderHtml { get; set; }

        public event EventHandler PreRenderFilterControl;
        public Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo SearchPlan { get; set; }

        public void DataBind()
        {
            throw new NotImplementedException();
        }

        public event EventHandler BeforeBindSearchPlan;
    }
}
