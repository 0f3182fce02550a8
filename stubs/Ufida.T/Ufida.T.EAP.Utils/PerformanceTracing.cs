// Stand-in for Ufida.T.EAP.Utils.PerformanceTracing, the platform's request timing, which no part holds: no timings are collected here.
namespace Ufida.T.EAP.Utils
{
    public static class PerformanceTracing
    {
        /// <summary>Timing isn't collected here: nothing to start.</summary>
        public static void StartTracing(System.Web.HttpContext context)
        {
        }
    }
}
