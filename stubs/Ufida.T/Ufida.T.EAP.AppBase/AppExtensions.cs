// Stand-in for the extension points that AppManager.Web holds: a handler registered under a name; a name that nothing
// registered runs nothing.
using System.Collections.Concurrent;

namespace Ufida.T.EAP.AppBase
{
    public class AppExtensions
    {
        private readonly ConcurrentDictionary<string, AppExtension> points = new ConcurrentDictionary<string, AppExtension>();

        public AppExtension this[string name]
        {
            get
            {
                AppExtension point;
                return points.TryGetValue(name, out point) ? point : None;
            }
            set { points[name] = value; }
        }

        private static void None(object sender, AppEventArgs e)
        {
        }
    }
}
