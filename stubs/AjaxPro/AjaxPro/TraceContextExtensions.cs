// Stand-in for AjaxPro.TraceContextExtensions, which no part holds: written from its callers.
using System;

namespace AjaxPro
{
    public static class TraceContextExtensions
    {
        public static void WriteLine(this System.Web.TraceContext source, string p0)
        {
            throw new NotImplementedException();
        }
    }
}
