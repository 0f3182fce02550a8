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
            // folder above it, or above the stand-ins' assembly, whose Appserver/config holds what is asked for (else the
            // nearest that has an Appserver/config).
            string fallback = null;
            foreach (string start in new[] { System.AppDomain.CurrentDomain.BaseDirectory, System.IO.Path.GetDirectoryName(typeof(AppserverConfig).Assembly.Location) })
            {
                for (var up = new System.IO.DirectoryInfo(start).Parent; up != null; up = up.Parent)
                {
                    string config = System.IO.Path.Combine(up.FullName, "Appserver", "config");
                    if (System.IO.Directory.Exists(config))
                    {
                        string path = System.IO.Path.Combine(new[] { config }.Concat(parts).ToArray());
                        if (System.IO.File.Exists(path) || System.IO.Directory.Exists(path))
                        {
                            return path;
                        }
                        fallback = fallback ?? path;
                    }
                }
            }
            string root = new System.IO.DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;
            return fallback ?? System.IO.Path.Combine(new[] { root, "Appserver", "config" }.Concat(parts).ToArray());
        }
    }
}
