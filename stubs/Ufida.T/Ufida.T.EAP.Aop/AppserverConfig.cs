// The folder of the data files that the platform would hold (Appserver/config, beside the web root), which the stand-ins
// read their layouts, searches, descriptions and items from.
using System.Linq;

namespace Ufida.T.EAP.Aop
{
    internal static class AppserverConfig
    {
        /// <summary>The path of the parts under Appserver/config.</summary>
        internal static string Path(params string[] parts)
        {
            string root = new System.IO.DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;
            return System.IO.Path.Combine(new[] { root, "Appserver", "config" }.Concat(parts).ToArray());
        }
    }
}
