// Stand-in for Ufida.T.EAP.AppBase.AppEventArgs: what an extension point is raised with, and what its handlers give back.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.AppBase
{
    public class AppEventArgs : EventArgs
    {
        public AppEventArgs()
        {
            Children = new List<dynamic>();
        }

        public AppEventArgs(object vInfo) : this()
        {
            Info = vInfo;
        }

        public object Info { get; private set; }

        public List<dynamic> Children { get; private set; }
    }
}
