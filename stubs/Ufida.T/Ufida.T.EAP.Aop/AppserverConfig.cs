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
            // The web root's parent; for a program run from its build folder (the tests, the examples) the nearest
            // folder above it that holds Appserver/config.
            System.IO.DirectoryInfo root = new System.IO.DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory).Parent;
            for (var up = root; up != null; up = up.Parent)
            {
                if (System.IO.Directory.Exists(System.IO.Path.Combine(up.FullName, "Appserver", "config")))
                {
                    root = up;
                    break;
                }
            }
            return System.IO.Path.Combine(new[] { root.FullName, "Appserver", "config" }.Concat(parts).ToArray());
        }
    }
}
