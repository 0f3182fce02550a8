// Stand-in for the RWS host's page handler: maps a path such as /SM/Privilege/ManageUser.aspx to the page class
// Lanmeria.EAP.RWS.UIP.SM.Privilege.ManageUser and runs it; a path with no page class answers 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;

namespace Lanmeria.EAP.RWS.Base.Hosting
{
    public class RwsPageHandlerFactory : IHttpHandlerFactory
    {
        public const string PageNamespace = "Lanmeria.EAP.RWS.UIP";

        private static Dictionary<string, Type> pages;

        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            string path = context.Request.AppRelativeCurrentExecutionFilePath ?? context.Request.Path;
            Type pageType = FindPage(path);
            if (pageType == null)
            {
                throw new HttpException(404, "No page class for " + path);
            }
            return new PageHandler((IHttpHandler)Activator.CreateInstance(pageType));
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }

        /// <summary>The page class for an application-relative path, or null.</summary>
        public static Type FindPage(string path)
        {
            string name = path.TrimStart('~', '/');
            if (!name.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            name = PageNamespace + "." + name.Substring(0, name.Length - 5).Replace('/', '.');
            Type type;
            Pages().TryGetValue(name, out type);
            return type;
        }

        private static Dictionary<string, Type> Pages()
        {
            if (pages == null)
            {
                var found = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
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
                    foreach (Type t in types.Where(t => !t.IsAbstract && typeof(System.Web.UI.Page).IsAssignableFrom(t)
                        && t.FullName.StartsWith(PageNamespace + ".", StringComparison.Ordinal)))
                    {
                        found[t.FullName] = t;
                    }
                }
                pages = found;
            }
            return pages;
        }
    
        /// <summary>Runs the page with the browser session's state, as a compiled page has it.</summary>
        private class PageHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
        {
            private readonly IHttpHandler page;

            public PageHandler(IHttpHandler page)
            {
                this.page = page;
            }

            public bool IsReusable
            {
                get { return false; }
            }

            public void ProcessRequest(HttpContext context)
            {
                context.Handler = page;
                page.ProcessRequest(context);
            }
        }
    }
}
