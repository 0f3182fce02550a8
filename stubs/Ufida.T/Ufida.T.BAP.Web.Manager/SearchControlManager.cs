// Stand-in for Ufida.T.BAP.Web.Manager.SearchControlManager, which no part holds: written from its callers. It saves a
// search control's plan as the signed-in user's current plan of its search and style, in the search service.
using System;

namespace Ufida.T.BAP.Web.Manager
{
    public class SearchControlManager
    {
        public SearchControlManager()
        {
        }

        private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl simpleControl;
        private readonly string searchName;
        private readonly Ufida.T.EAP.QueryExt.DTO.SearchStyle searchStyle;

        /// <summary>Manages the control's plans of the search of the name, in the style.</summary>
        public SearchControlManager(Ufida.T.EAP.SearchControl.SimpleSearchControl commonSearchControl1, string p1, object searchLayout)
        {
            simpleControl = commonSearchControl1;
            searchName = p1;
            searchStyle = searchLayout is Ufida.T.EAP.QueryExt.DTO.SearchStyle ? (Ufida.T.EAP.QueryExt.DTO.SearchStyle)searchLayout : default(Ufida.T.EAP.QueryExt.DTO.SearchStyle);
            if (commonSearchControl1 != null && string.IsNullOrEmpty(commonSearchControl1.SearchName))
            {
                commonSearchControl1.SearchName = p1;
            }
        }

        /// <summary>Saves the control's plan (a new one of the search where it has none) as the user's current plan.</summary>
        public void SaveCommonSearch()
        {
            Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo plan = (simpleControl != null ? simpleControl.SearchPlan : null) ?? new Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo
            {
                ID = Guid.NewGuid().ToString(),
                PlanName = searchName,
                SearchStyle = searchStyle,
                SearchInfo = new Ufida.T.EAP.QueryExt.DTO.SearchInfo { Name = searchName }
            };
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            plan.UserID = user != null ? user.UserID : null;
            ((Ufida.T.EAP.QueryExt.Service.SearchService)Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.QueryExt.Interface.ISearchService>()).SavePlanAsCurrent(searchName, searchStyle, plan);
            if (simpleControl != null)
            {
                simpleControl.SearchPlan = plan;
            }
        }

        public dynamic SearchControl { get; set; }

        /// <summary>The condition that the control's filters make (1=1 where none holds a value).</summary>
        public string GetSeachSql()
        {
            return simpleControl != null ? simpleControl.SearchPlanSQLWhere : "1=1";
        }

        /// <summary>The filter of the field name (its controls), or null where the search has none of it.</summary>
        private Ufida.T.EAP.Aop.FilterControl Filter(string name)
        {
            var controls = simpleControl != null ? simpleControl.FilterControls : null;
            dynamic filter;
            return controls != null && controls.TryGetValue(name, out filter) ? (Ufida.T.EAP.Aop.FilterControl)filter : null;
        }

        private System.Collections.Generic.IEnumerable<System.Web.UI.Control> ControlsOf(string name)
        {
            var filter = Filter(name);
            if (filter == null)
            {
                throw new ArgumentException("The search " + searchName + " has no filter " + name + ".");
            }
            foreach (object control in new[] { filter.SearcherControl1, filter.SearcherControl2 })
            {
                if (control != null)
                {
                    yield return (System.Web.UI.Control)control;
                }
            }
        }

        /// <summary>Gives the filter's control(s) the text and value.</summary>
        public void SetItemValue(string p0, string p1, string p2)
        {
            foreach (var control in ControlsOf(p0))
            {
                SetValue(control, p1, p2);
            }
        }

        private static void SetValue(System.Web.UI.Control control, string text, string value)
        {
            var edit = control as Ufida.T.EAP.WebControls.EditControl;
            if (edit != null)
            {
                edit.Text = text;
                edit.Value = value;
            }
            else
            {
                ((System.Web.UI.WebControls.TextBox)control).Text = value;
            }
        }

        /// <summary>The value of the filter's (first) control, as T.</summary>
        public T GetFilterItemValue<T>(string p0)
        {
            string value = Ufida.T.EAP.SearchControl.SimpleSearchControl.ValueOf(System.Linq.Enumerable.First(ControlsOf(p0)));
            return string.IsNullOrEmpty(value) ? default(T) : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The condition of the signed-in user's plan of the search in the style (the user's current plan, else the
        /// search's default plan): 1=1 where it has no value.</summary>
        public static string GetSeachSql(string p0, object passport)
        {
            var service = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.QueryExt.Interface.ISearchService>();
            var style = passport is Ufida.T.EAP.QueryExt.DTO.SearchStyle ? (Ufida.T.EAP.QueryExt.DTO.SearchStyle)passport : default(Ufida.T.EAP.QueryExt.DTO.SearchStyle);
            return service.GetSearchPlanSQLWhere(service.GetDefaultSearchPlan(p0, style));
        }

        /// <summary>The filter's (first) control.</summary>
        public T FindFilterControlByName<T>(string p0)
        {
            return (T)(object)System.Linq.Enumerable.First(ControlsOf(p0));
        }

        /// <summary>The two controls of a range filter: its begin and its end.</summary>
        public Ufida.T.EAP.WebControls.RefComboBox[] FindBetweenControl<T>(string p0)
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<Ufida.T.EAP.WebControls.RefComboBox>(ControlsOf(p0)));
        }

        /// <summary>Gives the range's begin and end each its value: an item (selected) or a list of items (offered).</summary>
        public void SetBetweenControlValue(string p0, object[] objsResult)
        {
            var controls = FindBetweenControl<Ufida.T.EAP.WebControls.RefComboBox>(p0);
            for (int i = 0; i < controls.Length && i < objsResult.Length; i++)
            {
                var item = objsResult[i] as Ufida.T.EAP.Domains.EnumItem;
                var items = objsResult[i] as System.Collections.Generic.IEnumerable<Ufida.T.EAP.Domains.EnumItem>;
                if (item != null)
                {
                    SetValue(controls[i], item.Name, item.Id);
                }
                else if (items != null)
                {
                    controls[i].EnumItems = System.Linq.Enumerable.ToList(items);
                }
            }
        }

        /// <summary>Hides the filter's controls, or makes them read-only.</summary>
        public void SetControlState(string p0, object hide)
        {
            foreach (var control in ControlsOf(p0))
            {
                if (Equals(hide, ControlState.Hide))
                {
                    control.Visible = false;
                }
                else if (control is Ufida.T.EAP.WebControls.RefComboBox)
                {
                    ((Ufida.T.EAP.WebControls.RefComboBox)control).ReadOnly = true;
                }
                else
                {
                    ((System.Web.UI.WebControls.TextBox)control).ReadOnly = true;
                }
            }
        }

        /// <summary>Manages the plans of a search plan control (a simple one's as such), in the style.</summary>
        public SearchControlManager(Ufida.T.EAP.SearchControl.SearchPlanControl ctr, Ufida.T.EAP.QueryExt.DTO.SearchStyle simple)
        {
            simpleControl = ctr as Ufida.T.EAP.SearchControl.SimpleSearchControl;
            searchName = simpleControl != null ? simpleControl.SearchName : null;
            searchStyle = simple;
        }
    }
}
