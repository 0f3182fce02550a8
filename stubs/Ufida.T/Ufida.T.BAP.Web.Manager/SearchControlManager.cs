// Stand-in for Ufida.T.BAP.Web.Manager.SearchControlManager, which no part holds: written from its callers. It binds a
// search control to its search and saves the control's plan as the signed-in user's current plan of its search and
// style, in the search service.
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
        public SearchControlManager(Ufida.T.EAP.SearchControl.SimpleSearchControl simpleSearchControl, string p1, object searchLayout)
        {
            simpleControl = simpleSearchControl;
            searchName = p1;
            searchStyle = searchLayout is Ufida.T.EAP.QueryExt.DTO.SearchStyle ? (Ufida.T.EAP.QueryExt.DTO.SearchStyle)searchLayout : default(Ufida.T.EAP.QueryExt.DTO.SearchStyle);
            if (simpleSearchControl != null && !string.IsNullOrEmpty(p1) && simpleSearchControl.SearchName != p1)
            {
                // The control shows the manager's search (its filters built anew).
                simpleSearchControl.SearchName = p1;
                simpleSearchControl.FilterControls = null;
                simpleSearchControl.Controls.Clear();
            }
        }

        /// <summary>Saves the control's plan as the user's current plan: where it has none, the search's default plan with
        /// the values that the control's filters hold (a new one where the search has no default).</summary>
        public void SaveCommonSearch()
        {
            var service = (Ufida.T.EAP.QueryExt.Service.SearchService)Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.QueryExt.Interface.ISearchService>();
            Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo plan = simpleControl == null ? null : simpleControl.SearchPlan;
            if (plan == null && simpleControl != null && (plan = service.GetSystemDefaultSearchPlan(searchName, searchStyle, null)) != null)
            {
                foreach (Ufida.T.EAP.QueryExt.DTO.SearchPlanItem item in plan.SearchPlanItems)
                {
                    var filter = item.SearchItem == null ? null : Filter(item.SearchItem.FieldName);
                    if (filter != null)
                    {
                        item.BeginValue = Ufida.T.EAP.SearchControl.SimpleSearchControl.ValueOf(filter.SearcherControl1) ?? string.Empty;
                        item.EndValue = Ufida.T.EAP.SearchControl.SimpleSearchControl.ValueOf(filter.SearcherControl2);
                    }
                }
            }
            plan = plan ?? new Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo
            {
                ID = Guid.NewGuid().ToString(),
                PlanName = searchName,
                SearchStyle = searchStyle,
                SearchInfo = new Ufida.T.EAP.QueryExt.DTO.SearchInfo { Name = searchName }
            };
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            plan.UserID = user != null ? user.UserID : null;
            service.SavePlanAsCurrent(searchName, searchStyle, plan);
            if (simpleControl != null)
            {
                simpleControl.SearchPlan = plan;
            }
        }

        private dynamic searchControl;

        /// <summary>The search control managed (the one given, unless another was set).</summary>
        public dynamic SearchControl
        {
            get { return searchControl ?? simpleControl; }
            set { searchControl = value; }
        }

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

        /// <summary>The value of the filter's (first) control, as T; as a list (IList of X), the values of its controls that
        /// hold one, each as X.</summary>
        public T GetFilterItemValue<T>(string p0)
        {
            Type item = typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>) ? typeof(T).GetGenericArguments()[0] : null;
            if (item != null)
            {
                var list = (System.Collections.IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(item));
                foreach (var control in ControlsOf(p0))
                {
                    string text = Ufida.T.EAP.SearchControl.SimpleSearchControl.ValueOf(control);
                    if (!string.IsNullOrEmpty(text))
                    {
                        list.Add(Convert.ChangeType(text, item, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                return (T)list;
            }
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
