// Stand-in for Ufida.T.EAP.SearchControl.ResourceHelper: the search controls' resource strings, from the platform's (Ufida.T.EAP.Aop.ResourceHelper).
namespace Ufida.T.EAP.SearchControl
{
    public static class ResourceHelper
    {
        public static string GetResourceValue(string classKey, string resourceKey)
        {
            return Ufida.T.EAP.Aop.ResourceHelper.GetResourceValue(classKey, resourceKey);
        }
    }
}
