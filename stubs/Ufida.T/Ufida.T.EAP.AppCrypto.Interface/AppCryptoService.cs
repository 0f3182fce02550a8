// Stand-in for the platform's protected settings (IAppCrypto): the settings are the application's appSettings.
using System.Configuration;

namespace Ufida.T.EAP.AppCrypto.Interface
{
    public class AppCryptoService : IAppCrypto
    {
        public string Fetch(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }
    }
}
