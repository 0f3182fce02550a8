// Stand-in for Ufida.T.EAP.Aop.ResourceHelper: the platform's access to the global resources (App_GlobalResources).
using System;
using System.Web;

namespace Ufida.T.EAP.Aop
{
    public static class ResourceHelper
    {
        /// <summary>The text of a key of a global resource class; the key itself where the resource holds none.</summary>
        public static string GetResourceValue(string classKey, string resourceKey)
        {
            object value = null;
            try
            {
                value = HttpContext.GetGlobalResourceObject(classKey, resourceKey);
            }
            catch (Exception)
            {
            }
            return value != null ? value.ToString() : resourceKey;
        }

        public static object GetResourceValue(string p0, object operatingValue)
        {
            throw new NotImplementedException();
        }
    }
}
