// Stand-in for the product's global resources (App_GlobalResources), which the first commit holds only in part: Web.config
// names this factory. A resource class that a part holds (Resources.{class}, as 003's Resources.ST) answers from its
// ResourceManager; a key that it lacks, and any other class's key, reads as the key itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Web;
using System.Web.Compilation;

namespace Lanmeria.EAP.RWS.Base.Hosting
{
    public class ResourceKeyProviderFactory : ResourceProviderFactory
    {
        public override IResourceProvider CreateGlobalResourceProvider(string classKey)
        {
            return new KeyProvider(ManagerOf(classKey));
        }

        public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
        {
            return new KeyProvider(null);
        }

        /// <summary>The ResourceManager of the class Resources.{classKey} that an assembly of the program holds, or null (Mono's
        /// System.Web names the class with its namespace already).</summary>
        private static ResourceManager ManagerOf(string classKey)
        {
            string name = classKey.StartsWith("Resources.", StringComparison.Ordinal) ? classKey : "Resources." + classKey;
            IEnumerable<Assembly> assemblies = HttpRuntime.AppDomainAppId != null
                ? BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                : AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies.Where(a => !a.IsDynamic))
            {
                PropertyInfo manager = assembly.GetType(name, false)?.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.Static);
                if (manager != null)
                {
                    return (ResourceManager)manager.GetValue(null);
                }
            }
            return null;
        }

        private sealed class KeyProvider : IResourceProvider, IResourceReader
        {
            private readonly ResourceManager manager;

            public KeyProvider(ResourceManager manager)
            {
                this.manager = manager;
            }

            public object GetObject(string resourceKey, CultureInfo culture)
            {
                return (manager != null ? manager.GetObject(resourceKey, culture) : null) ?? resourceKey;
            }

            public IResourceReader ResourceReader
            {
                get { return this; }
            }

            public IDictionaryEnumerator GetEnumerator()
            {
                return new Hashtable().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Close()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
