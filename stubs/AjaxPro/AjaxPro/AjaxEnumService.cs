// Stand-in for AjaxPro.AjaxEnumService, which no part holds: written from its callers.
using System;

namespace AjaxPro
{
    public class AjaxEnumService
    {
        public static void Refresh()
        {
            throw new NotImplementedException();
        }
    }
}
