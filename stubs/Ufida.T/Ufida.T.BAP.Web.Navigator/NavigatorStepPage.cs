// Stand-in for Ufida.T.BAP.Web.Navigator.NavigatorStepPage, a step of the platform's wizard (navigator) pages, which no
// part holds: a TongPage whose controller drives the step.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Navigator
{
    public class NavigatorStepPage : Ufida.T.BAP.Web.Base.TongPage
    {
        /// <summary>The step's controller, by type and assembly ("Type, Assembly"), which the steps override; none here.</summary>
        protected virtual string Type
        {
            get { return null; }
        }

        public virtual void LoadRecursive()
        {
            throw new NotImplementedException();
        }
    }
}
