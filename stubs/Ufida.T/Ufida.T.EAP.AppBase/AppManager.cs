// Stand-in for Ufida.T.EAP.AppBase.AppManager, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.AppBase
{
    public class AppManager
    {
        public static DataRow Web { get; set; }
    }
}
