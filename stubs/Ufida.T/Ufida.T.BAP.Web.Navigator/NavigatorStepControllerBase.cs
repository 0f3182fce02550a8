// Stand-in for Ufida.T.BAP.Web.Navigator.NavigatorStepControllerBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Navigator
{
    public class NavigatorStepControllerBase
    {
        public void submitButton_Click()
        {
            throw new NotImplementedException();
        }
    }
}
