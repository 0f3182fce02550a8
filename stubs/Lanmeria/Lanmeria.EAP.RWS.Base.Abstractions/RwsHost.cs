// Part of the RWS page host stand-in: what PageAspx (a page) and PageAscx (a user control) both do to the page or
// control that the host runs.
using System;
using System.Reflection;
using System.Web;
using System.Web.UI;

namespace Lanmeria.EAP.RWS.Base.Abstractions
{
    internal static class RwsHost
    {
        /// <summary>Binds a page that System.Web doesn't run to the request, so that its Request, Response and Session are the call's.</summary>
        public static void BindToRequest(Page page, HttpContext current)
        {
            typeof(Page).GetMethod("SetContext", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(HttpContext) }, null)
                ?.Invoke(page, new object[] { current });
        }

        /// <summary>The control fields are declared and not assigned: fills each with a control whose ID is the field's name.</summary>
        public static void FillControlFields(Control owner, Type hostType)
        {
            for (Type type = owner.GetType(); type != hostType; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Control).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(owner) == null
                        && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var control = (Control)Activator.CreateInstance(field.FieldType);
                        control.ID = field.Name;
                        field.SetValue(owner, control);
                    }
                }
            }
        }

        /// <summary>Gives each control under the owner whose ID is a posted name the posted value, as a postback's form
        /// does: a check box or radio button is checked by "true", "on" or "1"; a list selects the value; any other
        /// control takes it as its string Value where it has one, else as its Text, else (a grid) as its posted data.</summary>
        public static void LoadPostedValues(Control owner, System.Collections.Generic.IDictionary<string, string> posted)
        {
            foreach (Control control in owner.Controls)
            {
                string value;
                // A grid (a control that takes posted data and binds a data source) posts its rows under its client ID:
                // that of a grid that the page adds is its ID.
                var grid = control is IPostBackDataHandler && !(control is System.Web.UI.WebControls.ListControl) && control.GetType().GetProperty("DataSource") != null
                    ? (IPostBackDataHandler)control : null;
                string key = grid != null ? control.ClientID : control.ID;
                if (key != null && posted.TryGetValue(key, out value))
                {
                    var check = control as System.Web.UI.WebControls.CheckBox;
                    var list = control as System.Web.UI.WebControls.ListControl;
                    PropertyInfo valueProperty = control.GetType().GetProperty("Value", BindingFlags.Instance | BindingFlags.Public, null, typeof(string), Type.EmptyTypes, null);
                    if (grid != null)
                    {
                        grid.LoadPostData(key, new System.Collections.Specialized.NameValueCollection { { key, value } });
                    }
                    else if (check != null)
                    {
                        check.Checked = value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "on" || value == "1");
                    }
                    else if (list != null)
                    {
                        list.SelectedValue = value;
                    }
                    else if (valueProperty != null && valueProperty.CanWrite)
                    {
                        valueProperty.SetValue(control, value);
                    }
                    else if (control is ITextControl)
                    {
                        ((ITextControl)control).Text = value;
                    }
                }
                LoadPostedValues(control, posted);
            }
        }

        /// <summary>Runs the owner's Page_Load(object, EventArgs) where it has one, throwing its own exception.</summary>
        public static void RunPageLoad(Control owner, EventArgs e)
        {
            RunPageEvent(owner, "Page_Load", e);
        }

        /// <summary>Runs the owner's handler of the name, (object, EventArgs), where it has one, as System.Web's
        /// AutoEventWireup does, throwing its own exception.</summary>
        public static void RunPageEvent(Control owner, string name, EventArgs e)
        {
            MethodInfo pageLoad = owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(object), typeof(EventArgs) }, null);
            if (pageLoad != null)
            {
                try
                {
                    pageLoad.Invoke(owner, new object[] { owner, e });
                }
                catch (TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
