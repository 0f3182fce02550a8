// Stand-in for Ufida.T.EAP.Aop.Server.ServerConstants: where the application server keeps its files.
using System.IO;

namespace Ufida.T.EAP.Aop.Server
{
    public static class ServerConstants
    {
        /// <summary>The server's folder for temporary and state files.</summary>
        public static string GetTempPath()
        {
            return Path.Combine(Path.GetTempPath(), "Ufida.T.EAP");
        }
    }
}
