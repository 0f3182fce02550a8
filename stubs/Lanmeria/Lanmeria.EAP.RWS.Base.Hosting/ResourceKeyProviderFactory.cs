// Stand-in for the product's global resources (App_GlobalResources), which the first commit doesn't hold: Web.config
// names this factory, and a resource that the pages ask for by class and key reads as its key.
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Web.Compilation;

namespace Lanmeria.EAP.RWS.Base.Hosting
{
    public class ResourceKeyProviderFactory : ResourceProviderFactory
    {
        public override IResourceProvider CreateGlobalResourceProvider(string classKey)
        {
            return new KeyProvider();
        }

        public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
        {
            return new KeyProvider();
        }

        private sealed class KeyProvider : IResourceProvider, IResourceReader
        {
            public object GetObject(string resourceKey, CultureInfo culture)
            {
                return resourceKey;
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
