// Stand-in for Ufida.T.BAP.Web.Navigator.NavigatorStepPage, a step of the platform's wizard (navigator) pages, which no
// part holds: a TongPage whose controller drives the step.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Navigator
{
    public class NavigatorStepPage : Ufida.T.BAP.Web.Base.TongPage
    {
        public virtual string Type { get; set; }

        public virtual void LoadRecursive()
        {
            throw new NotImplementedException();
        }
    }
}
