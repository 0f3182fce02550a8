// Stand-in for Ufida.T.EAP.SearchControl.SimpleSearchControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SearchControl
{
    public class SimpleSearchControl : SearchPlanControl
    {
        public new string ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }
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
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public event EventHandler AfterBindSearchPlan;
        private FilterControlCollection filterControls;

        /// <summary>The search's filter items by field name, each a FilterControl holding its control (two for a range),
        /// built from the search's definition (Appserver/config/Search/{SearchName}.xml); null where the search has none.</summary>
        public FilterControlCollection FilterControls
        {
            get
            {
                if (filterControls == null && !string.IsNullOrEmpty(SearchName))
                {
                    filterControls = BuildFilterControls();
                }
                return filterControls;
            }
            set { filterControls = value; }
        }

        private FilterControlCollection BuildFilterControls()
        {
            string path = System.Text.RegularExpressions.Regex.IsMatch(SearchName, "^[A-Za-z0-9_]+$")
                ? Ufida.T.EAP.Aop.AppserverConfig.Path("Search", SearchName + ".xml")
                : null;
            if (path == null || !System.IO.File.Exists(path))
            {
                return null;
            }
            var controls = new FilterControlCollection();
            foreach (var item in System.Xml.Linq.XDocument.Load(path).Root.Elements("Item"))
            {
                string field = (string)item.Attribute("FieldName");
                bool between = (bool?)item.Attribute("Between") ?? false;
                var filter = (string)item.Attribute("ControlType") == "CheckBox" ? new Ufida.T.EAP.Aop.FilterCheckBox() : new Ufida.T.EAP.Aop.FilterControl();
                filter.SearcherControl1 = NewFilterControl(item, field, between ? "_Begin" : "");
                filter.SearcherControl2 = between ? NewFilterControl(item, field, "_End") : null;
                controls[field] = filter;
            }
            // Built during a postback, the filters' controls take the values that it posts for them.
            var form = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Request.Form;
            if (form != null && form.Count > 0)
            {
                foreach (System.Web.UI.Control control in Controls)
                {
                    string value = control.ID == null ? null : form[control.ID];
                    if (value == null)
                    {
                        continue;
                    }
                    if (control is System.Web.UI.WebControls.CheckBox)
                    {
                        ((System.Web.UI.WebControls.CheckBox)control).Checked = value == "on" || value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
                    }
                    else if (control is Ufida.T.EAP.WebControls.EditControl)
                    {
                        ((Ufida.T.EAP.WebControls.EditControl)control).Value = value;
                    }
                    else if (control is System.Web.UI.WebControls.TextBox)
                    {
                        ((System.Web.UI.WebControls.TextBox)control).Text = value;
                    }
                }
            }
            return controls;
        }

        /// <summary>The control of an item: a combo box (of its enumeration or reference), a number box or a check box.</summary>
        private System.Web.UI.Control NewFilterControl(System.Xml.Linq.XElement item, string field, string suffix)
        {
            System.Web.UI.Control control;
            if ((string)item.Attribute("ControlType") == "NumTextBox")
            {
                control = new Ufida.T.EAP.WebControls.NumTextBox();
            }
            else if ((string)item.Attribute("ControlType") == "CheckBox")
            {
                control = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox();
            }
            else
            {
                control = new Ufida.T.EAP.WebControls.RefComboBox
                {
                    EnumName = (string)item.Attribute("EnumName"),
                    RefObject = (string)item.Attribute("RefObject"),
                    EnumItems = new System.Collections.Generic.List<Ufida.T.EAP.Domains.EnumItem>()
                };
            }
            control.ID = field.Replace(".", "_") + suffix;
            Controls.Add(control);
            return control;
        }

        /// <summary>The value that a filter's control holds: a combo box's value, a number box's text.</summary>
        public static string ValueOf(object control)
        {
            var combo = control as Ufida.T.EAP.WebControls.EditControl;
            var text = control as System.Web.UI.WebControls.TextBox;
            return combo != null ? combo.Value : text != null ? text.Text : null;
        }

        /// <summary>The condition of the filters that hold a value ("field = 'v'", a range as "field between 'a' and 'b'"),
        /// joined with and; 1=1 where none holds one.</summary>
        private string BuildSQLWhere()
        {
            var conditions = new System.Collections.Generic.List<string>();
            foreach (var pair in FilterControls ?? new System.Collections.Generic.Dictionary<string, dynamic>())
            {
                var filter = (Ufida.T.EAP.Aop.FilterControl)pair.Value;
                string first = ValueOf(filter.SearcherControl1);
                string second = filter.SearcherControl2 == null ? null : ValueOf(filter.SearcherControl2);
                if (filter.SearcherControl2 != null && !string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second))
                {
                    conditions.Add(pair.Key + " between " + Quote(first) + " and " + Quote(second));
                }
                else if (filter.SearcherControl2 == null && !string.IsNullOrEmpty(first))
                {
                    conditions.Add(pair.Key + " = " + Quote(first));
                }
            }
            return conditions.Count == 0 ? "1=1" : string.Join(" and ", conditions);
        }

        private static string Quote(string value)
        {
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>Renders the filters' controls in a div of the control's ID, where its search has a definition.</summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            if (filterControls == null)
            {
                return;
            }
            writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Id, ID ?? base.ID);
            writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);
            RenderChildren(writer);
            writer.RenderEndTag();
        }
        public override bool Enabled { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit TitleWidth { get; set; }
        private string searchPlanSQLWhere;

        /// <summary>The condition that the filters' values make, unless one was set.</summary>
        public override string SearchPlanSQLWhere
        {
            get { return searchPlanSQLWhere ?? BuildSQLWhere(); }
            set { searchPlanSQLWhere = value; }
        }

        public void ClearFilterControlValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>The filters' control of the ID, or null.</summary>
        public object FindControl(string minDateCtrlName)
        {
            return base.FindControl(minDateCtrlName);
        }

        /// <summary>Binds the control's search plan (none is kept here) and tells those that wait for it.</summary>
        public void LoadSearchPlan()
        {
            if (AfterBindSearchPlan != null)
            {
                AfterBindSearchPlan(this, EventArgs.Empty);
            }
        }

        /// <summary>Keeps the control's plan (a new one of its search where it has none) as the signed-in user's current
        /// plan of its search and style.</summary>
        public void SetAsCurrentPlan()
        {
            new Ufida.T.BAP.Web.Manager.SearchControlManager(this, SearchName, (object)SearchStyle).SaveCommonSearch();
        }

        /// <summary>Binds the search of the name (its definition's filters) in the style given.</summary>
        public void LoadSearchPlan(string searchName, object unionSearch)
        {
            SearchName = searchName;
            SearchStyle = unionSearch;
            LoadSearchPlan();
        }

        public bool MustRenderHtml { get; set; }

        public event EventHandler PreRenderFilterControl;
        public override Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo SearchPlan { get; set; }

        /// <summary>Builds a filter item for each item of the control's search plan, in their order: a text box, a check
        /// box or a combo box, as its control type says.</summary>
        public void DataBind()
        {
            var controls = new FilterControlCollection();
            var items = new System.Collections.Generic.List<Ufida.T.EAP.QueryExt.DTO.SearchPlanItem>(SearchPlan == null ? new Ufida.T.EAP.QueryExt.DTO.SearchPlanItemCollection() : SearchPlan.SearchPlanItems);
            items.Sort((x, y) => x.OrderNum.CompareTo(y.OrderNum));
            foreach (var item in items)
            {
                object type = item.SearchItem.CtrlInfo.ControlType;
                System.Web.UI.Control control = Equals(type, Ufida.T.EAP.QueryExt.DTO.ControlType.FreeText) ? new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox()
                    : Equals(type, Ufida.T.EAP.QueryExt.DTO.ControlType.Check) ? new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox()
                    : (System.Web.UI.Control)new Ufida.T.EAP.WebControls.RefComboBox { EnumItems = new System.Collections.Generic.List<Ufida.T.EAP.Domains.EnumItem>() };
                control.ID = item.SearchItem.FieldName.Replace(".", "_");
                Controls.Add(control);
                controls[item.SearchItem.FieldName] = new Ufida.T.EAP.Aop.FilterControl { PlanItem = item, SearcherControl1 = control };
            }
            filterControls = controls;
        }

        /// <summary>Tells those that set up the filters' controls, before they render.</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (PreRenderFilterControl != null)
            {
                PreRenderFilterControl(this, EventArgs.Empty);
            }
        }

        public event EventHandler BeforeBindSearchPlan;
    }
}
