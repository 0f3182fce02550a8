// Stand-in for Ufida.T.EAP.Aop.Server.ServerConstants: where the application server keeps its files, and how it is deployed
// (the appSettings DeploymentType, ProductLine and SpecialEdition; each the first value of its enum where unset).
using System;
using System.Configuration;
using System.IO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.Context.TPDeployment;

namespace Ufida.T.EAP.Aop.Server
{
    public static class ServerConstants
    {
        /// <summary>The server's folder for temporary and state files.</summary>
        public static string GetTempPath()
        {
            return Path.Combine(Path.GetTempPath(), "Ufida.T.EAP");
        }

        public static DeploymentType GetDeploymentType()
        {
            return Setting("DeploymentType", DeploymentType.Standard);
        }

        public static ProductLine GetProductlineType()
        {
            return Setting("ProductLine", ProductLine.Standard);
        }

        public static SpecialEditionType GetEditionType()
        {
            return Setting("SpecialEdition", SpecialEditionType.None);
        }

        private static T Setting<T>(string name, T unset) where T : struct
        {
            T value;
            return Enum.TryParse(ConfigurationManager.AppSettings[name], true, out value) ? value : unset;
        }

        public static int LogLevel { get; set; }
    }
}
