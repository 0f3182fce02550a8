// Stand-in for AjaxPro.AjaxHelper, which no part holds: written from its callers.
using System;

namespace AjaxPro
{
    public class AjaxHelper
    {
        public static void Register(System.Web.UI.Page p0)
        {
            throw new NotImplementedException();
        }

        public static void Register()
        {
            throw new NotImplementedException();
        }
    }
}
