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

        /// <summary>The control fields are declared and not assigned: fills each with a control whose ID is the field's name.
        /// A field that the page's own code assigns (it builds that control itself) is left as the page leaves it.</summary>
        public static void FillControlFields(Control owner, Type hostType)
        {
            var assigned = AssignedFields.GetOrAdd(owner.GetType(), t => FieldsAssignedBy(t, hostType));
            for (Type type = owner.GetType(); type != hostType; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Control).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(owner) == null
                        && field.FieldType.GetConstructor(Type.EmptyTypes) != null && !assigned.Contains(field.Module.ModuleVersionId + ":" + field.MetadataToken))
                    {
                        var control = (Control)Activator.CreateInstance(field.FieldType);
                        control.ID = field.Name;
                        field.SetValue(owner, control);
                    }
                }
            }
        }

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Generic.HashSet<string>> AssignedFields =
            new System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Generic.HashSet<string>>();

        /// <summary>The fields that the code of the type and its bases below the host (their methods, constructors and nested
        /// types) stores to: the tokens that follow a stfld (0x7D) in their IL, by module.</summary>
        private static System.Collections.Generic.HashSet<string> FieldsAssignedBy(Type owner, Type hostType)
        {
            var found = new System.Collections.Generic.HashSet<string>();
            var types = new System.Collections.Generic.Stack<Type>();
            for (Type type = owner; type != hostType && type != null; type = type.BaseType)
            {
                types.Push(type);
            }
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            while (types.Count > 0)
            {
                Type type = types.Pop();
                foreach (Type nested in type.GetNestedTypes(all))
                {
                    types.Push(nested);
                }
                foreach (MethodBase method in System.Linq.Enumerable.Concat<MethodBase>(type.GetMethods(all), type.GetConstructors(all)))
                {
                    byte[] il = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                    for (int i = 0; i + 4 < il.Length; i++)
                    {
                        if (il[i] == 0x7D)
                        {
                            found.Add(method.Module.ModuleVersionId + ":" + BitConverter.ToInt32(il, i + 1));
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>Gives each control under the owner whose ID is a posted name the posted value, as a postback's form
        /// does: a check box or radio button is checked by "true", "on" or "1"; a list selects the value; a reference box
        /// (a string Value and Text) posted as {"Value", "Text"} takes both; any other control takes it as its string Value
        /// where it has one, else as its Text, else (a grid) as its posted data.</summary>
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
                    PropertyInfo textProperty = control.GetType().GetProperty("Text", BindingFlags.Instance | BindingFlags.Public, null, typeof(string), Type.EmptyTypes, null);
                    Newtonsoft.Json.Linq.JObject box = valueProperty != null && textProperty != null ? PostedBox(value) : null;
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
                    else if (box != null && valueProperty.CanWrite && textProperty.CanWrite)
                    {
                        valueProperty.SetValue(control, (string)box["Value"] ?? string.Empty);
                        textProperty.SetValue(control, (string)box["Text"]);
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

        /// <summary>What a reference box (a control of a value and a text) posts: {"Value": ..., "Text": ...}; else null.</summary>
        private static Newtonsoft.Json.Linq.JObject PostedBox(string value)
        {
            try
            {
                return value != null && value.TrimStart().StartsWith("{", StringComparison.Ordinal) ? Newtonsoft.Json.Linq.JObject.Parse(value) : null;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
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
