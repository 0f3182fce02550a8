// Stand-in for Ufida.T.EAP.Print.Controller.SetDataSource, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Print.Controller
{
    public class SetDataSource
    {
        public static List<PrintProperty> GetRootNode1(string voucherName, string templetaID, string printDirType, bool isSys, string taskSessionID, bool p5)
        {
            throw new NotImplementedException();
        }

        public static IList<PrintProperty> GetNodeItems1(string nodeValue, string voucherName, string templetaID, string printDirType, bool isSys, string taskSessionID)
        {
            throw new NotImplementedException();
        }
    }
}
