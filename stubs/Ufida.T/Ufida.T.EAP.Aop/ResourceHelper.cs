// Stand-in for Ufida.T.EAP.Aop.ResourceHelper: the platform's access to the global resources (App_GlobalResources).
using System;

namespace Ufida.T.EAP.Aop
{
    public static class ResourceHelper
    {
        /// <summary>The text of a key of a global resource class; the key itself where the resource holds none.</summary>
        public static string GetResourceValue(string classKey, string resourceKey)
        {
            return Lanmeria.EAP.RWS.Base.Abstractions.PageAspx.ResourceHelper.GetResourceValue(classKey, resourceKey);
        }

        public static object GetResourceValue(string p0, object operatingValue)
        {
            throw new NotImplementedException();
        }
    }
}
