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
                        string path = IgnoringCase(config, parts);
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

        /// <summary>The path of the parts under the folder, each found without regard to case where it isn't there as
        /// written (the platform's files are named so: a page names ECodeSeting's layout EcodeSeting).</summary>
        private static string IgnoringCase(string folder, string[] parts)
        {
            string path = folder;
            foreach (string part in parts)
            {
                string next = System.IO.Path.Combine(path, part);
                if (!System.IO.File.Exists(next) && !System.IO.Directory.Exists(next) && System.IO.Directory.Exists(path))
                {
                    next = System.IO.Directory.EnumerateFileSystemEntries(path)
                        .FirstOrDefault(e => string.Equals(System.IO.Path.GetFileName(e), part, System.StringComparison.OrdinalIgnoreCase)) ?? next;
                }
                path = next;
            }
            return path;
        }
    }
}
