// Stand-in for an extension point of AppManager: a handler of the event that the caller raises.
using System;

namespace Ufida.T.EAP.AppBase
{
    public delegate void AppExtension(object sender, AppEventArgs e);

    public static class AppExtensionCalls
    {
        /// <summary>Raises the point, then hands what its handlers gave (Children) to the caller.</summary>
        public static void Invoke(this AppExtension point, Action<AppEventArgs> each)
        {
            var e = new AppEventArgs();
            point(null, e);
            each(e);
        }
    }
}
