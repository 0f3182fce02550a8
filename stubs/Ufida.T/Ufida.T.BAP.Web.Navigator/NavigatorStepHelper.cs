// Stand-in for Ufida.T.BAP.Web.Navigator.NavigatorStepHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Navigator
{
    public class NavigatorStepHelper
    {
        public static bool IsHasSpecialChar(string nav)
        {
            throw new NotImplementedException();
        }
    }
}
