// Stand-in for the resource helper that the sales BPs (ResourceHelper11) call from Ufida.T.SA.BP: hands on to the platform's Ufida.T.EAP.Aop.ResourceHelper.
namespace Ufida.T.SA.BP
{
    public static class ResourceHelper
    {
        /// <summary>The text of the key in the resource file; the key itself where the file holds none.</summary>
        public static string GetResourceValue(string fileName, string key)
        {
            return Ufida.T.EAP.Aop.ResourceHelper.GetResourceValue(fileName, key);
        }
    }
}
