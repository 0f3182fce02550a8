// Stand-in for Ufida.T.EAP.AppBase.AppManager: the application's extension points; Web holds the web's, by name.
namespace Ufida.T.EAP.AppBase
{
    public static class AppManager
    {
        private static readonly AppExtensions web = new AppExtensions();

        public static AppExtensions Web
        {
            get { return web; }
        }
    }
}
