// Stand-in for AjaxPro's handler: a POST to /ajaxpro/{AjaxNamespace}.ashx with the method's name in the
// X-AjaxPro-Method header and its arguments as a JSON object runs that [AjaxMethod] on a new instance of the class
// and answers {"value": result}; an exception answers {"error": {...}}. A multipart form (a file's upload) gives the
// arguments from its fields, and its files in HttpContext.Current.Request.Files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.SessionState;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        private static Dictionary<string, List<Type>> classes;

        /// <summary>The key in HttpContext.Items of the call's scalar arguments (a Dictionary of name and text).</summary>
        public const string PostedValuesItem = "AjaxPro.PostedValues";

        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return new AjaxHandler();
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }

        public static string GetClientNamespace(Type type)
        {
            var attribute = (AjaxNamespaceAttribute)Attribute.GetCustomAttribute(type, typeof(AjaxNamespaceAttribute), false);
            return attribute != null ? attribute.ClientNamespace : type.FullName;
        }

        /// <summary>
        /// The class whose [AjaxNamespace] or full name is the given name, or null; where several classes share the
        /// name, the one that holds an [AjaxMethod] of the given method name.
        /// </summary>
        public static Type FindClass(string clientNamespace, string methodName = null)
        {
            if (classes == null)
            {
                var found = new Dictionary<string, List<Type>>(StringComparer.OrdinalIgnoreCase);
                // In the web application, its bin/; elsewhere (a test), the assemblies loaded.
                IEnumerable<Assembly> assemblies = HttpRuntime.AppDomainAppId != null
                    ? BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                    : AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies.Where(a => !a.IsDynamic))
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    // A class answers to its [AjaxNamespace] and, as in AjaxPro's own URLs, to its full name (which tells apart
                    // two pages that share an [AjaxNamespace]).
                    foreach (Type t in types.Where(HasAjaxMethods))
                    {
                        foreach (string name in new[] { GetClientNamespace(t), t.FullName }.Distinct())
                        {
                            if (!found.ContainsKey(name))
                            {
                                found[name] = new List<Type>();
                            }
                            found[name].Add(t);
                        }
                    }
                }
                classes = found;
            }
            List<Type> named;
            if (!classes.TryGetValue(clientNamespace, out named))
            {
                return null;
            }
            return named.FirstOrDefault(t => t.GetMethods().Any(m => m.Name == methodName && m.IsDefined(typeof(AjaxMethodAttribute), true))) ?? named[0];
        }

        private static bool HasAjaxMethods(Type t)
        {
            try
            {
                return t.IsClass && !t.IsAbstract && t.GetMethods().Any(m => m.IsDefined(typeof(AjaxMethodAttribute), true));
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        /// <summary>An argument of the type from its JSON; a JSON object's fields that the type doesn't declare reach its
        /// SetFieldValue(name, value) where it has one (a DTO's dynamic fields, as a voucher card posts them). A text that
        /// holds a JSON array or object (a multipart form's field) is read as JSON where the type isn't a string.</summary>
        private static object ToArgument(JToken token, Type type)
        {
            string text = token.Type == JTokenType.String ? ((string)token).Trim() : null;
            if (text != null && type != typeof(string) && type != typeof(object) && (text.StartsWith("[") || text.StartsWith("{")))
            {
                token = JToken.Parse(text);
            }
            if (type == typeof(JavaScriptObject) && token is JObject)
            {
                return JavaScriptObject.From((JObject)token);
            }
            object value = token.ToObject(type);
            MethodInfo setField = type.GetMethod("SetFieldValue", new[] { typeof(string), typeof(object) });
            if (value != null && setField != null && token is JObject)
            {
                foreach (JProperty field in ((JObject)token).Properties()
                    .Where(f => !type.GetProperties().Any(d => string.Equals(d.Name, f.Name, StringComparison.OrdinalIgnoreCase))))
                {
                    setField.Invoke(value, new object[] { field.Name, field.Value is JValue ? ((JValue)field.Value).Value : field.Value.ToString() });
                }
            }
            return value;
        }

        private static void AddToForm(HttpRequest request, IDictionary<string, string> posted)
        {
            System.Collections.Specialized.NameValueCollection form = request.Form;
            PropertyInfo readOnly = typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic);
            readOnly.SetValue(form, false);
            foreach (var value in posted)
            {
                form[value.Key] = value.Value;
            }
            readOnly.SetValue(form, true);
        }

        /// <summary>Runs the named [AjaxMethod] of the class on a new instance with the arguments of a JSON object; the result as AjaxPro's JSON.</summary>
        public static string Invoke(string clientNamespace, string methodName, string jsonArguments)
        {
            try
            {
                Type type = FindClass(clientNamespace, methodName);
                if (type == null)
                {
                    throw new ArgumentException("No class answers to " + clientNamespace);
                }
                JObject arguments = string.IsNullOrWhiteSpace(jsonArguments) ? new JObject() : JObject.Parse(jsonArguments);
                if (HttpContext.Current != null)
                {
                    // The call's arguments as the page's posted values (ProcessPostData gives them to the controls of their IDs),
                    // and in the request's form, as a postback's form holds them (a JSON body leaves the form empty).
                    // A JSON object (a posted grid) as its JSON text.
                    var posted = arguments.Properties()
                        .Where(p => p.Value is JValue || p.Value is JObject)
                        .ToDictionary(p => p.Name, p => p.Value is JObject ? p.Value.ToString(Newtonsoft.Json.Formatting.None)
                            : Convert.ToString(((JValue)p.Value).Value, System.Globalization.CultureInfo.InvariantCulture));
                    HttpContext.Current.Items[PostedValuesItem] = posted;
                    AddToForm(HttpContext.Current.Request, posted);
                }
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
                    .Where(m => m.Name == methodName && m.IsDefined(typeof(AjaxMethodAttribute), true))
                    .OrderByDescending(m => m.GetParameters().Count(p => arguments[p.Name] != null))
                    .ThenBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
                if (method == null)
                {
                    throw new MissingMethodException(type.FullName, methodName);
                }
                object[] values = method.GetParameters()
                    .Select(p => arguments[p.Name] == null ? (p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null))
                        : ToArgument(arguments[p.Name], p.ParameterType))
                    .ToArray();
                object instance = method.IsStatic ? null : Activator.CreateInstance(type);
                object result;
                try
                {
                    result = method.Invoke(instance, values);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }
                return JsonConvert.SerializeObject(new { value = result });
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(new { error = new { Message = e.Message, Type = e.GetType().FullName } });
            }
        }

        private class AjaxHandler : IHttpHandler, IRequiresSessionState
        {
            public bool IsReusable
            {
                get { return false; }
            }

            public void ProcessRequest(HttpContext context)
            {
                string clientNamespace = Path.GetFileNameWithoutExtension(context.Request.Path);
                string methodName = context.Request.Headers["X-AjaxPro-Method"];
                string body;
                if ((context.Request.ContentType ?? string.Empty).StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                {
                    // A form that sends files (an import's upload): its fields are the arguments, and its files stay in
                    // Request.Files, read now, while the request lasts, for the method (or the work it starts) to take.
                    var fields = new JObject();
                    foreach (string key in context.Request.Form.AllKeys.Where(k => k != null))
                    {
                        fields[key] = context.Request.Form[key];
                    }
                    HttpFileCollection files = context.Request.Files;
                    body = fields.ToString();
                }
                else
                {
                    using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding, false, 1024, true))
                    {
                        body = reader.ReadToEnd();
                    }
                }
                context.Response.ContentType = "application/json";
                context.Response.Write(Invoke(clientNamespace, methodName, body));
            }
        }
    }
}
