// Stand-in for Ufida.T.BAP.Web.ExceptionHandler.Utility, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ExceptionHandler
{
    public class Utility
    {
        public static void RegisterTypeForAjax(Type p0)
        {
            throw new NotImplementedException();
        }

        public static void RegisterTypeForAjaxNonDefaultScript(Type p0)
        {
            throw new NotImplementedException();
        }
    }
}
