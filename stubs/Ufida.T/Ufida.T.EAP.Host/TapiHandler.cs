// Stand-in for the web API host (a host program's part): serves /tplusapi/{code}/{action} and /tapi/v1/{code}/{action} through the IControllerMapping.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using Lanmeria.TP.Web.Interface;
using Newtonsoft.Json;
using Ufida.T.EAP.Aop;

namespace Ufida.T.EAP.Host
{
    /// <summary>Maps the code to its controller type, creates it, calls its public method named by the action with the query string's values by parameter name, and answers the result as JSON.</summary>
    public class TapiHandler : IHttpHandler
    {
        private static readonly Regex Route = new Regex(@"/(?:tplusapi|tapi/v1)/([^/]+)/([^/]+)/?$", RegexOptions.IgnoreCase);

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            Match match = Route.Match(context.Request.Path);
            Type type = null;
            MethodInfo method = null;
            if (match.Success && ServiceFactory.getService<IControllerMapping>().GetControllerMapping().TryGetValue(match.Groups[1].Value, out type))
            {
                method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .FirstOrDefault(m => string.Equals(m.Name, match.Groups[2].Value, StringComparison.OrdinalIgnoreCase));
            }
            if (method == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Write("No controller action at " + context.Request.Path);
                return;
            }
            object[] args = method.GetParameters().Select(p => Argument(context.Request.QueryString[p.Name], p)).ToArray();
            object result = method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), args);
            context.Response.ContentType = "application/json";
            context.Response.Write(JsonConvert.SerializeObject(result));
        }

        private static object Argument(string value, ParameterInfo parameter)
        {
            if (value == null)
            {
                return parameter.HasDefaultValue ? parameter.DefaultValue
                    : parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            }
            return TypeDescriptor.GetConverter(parameter.ParameterType).ConvertFromInvariantString(value);
        }
    }
}
