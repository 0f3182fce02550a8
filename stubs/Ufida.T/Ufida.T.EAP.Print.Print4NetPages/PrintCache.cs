// Stand-in for Ufida.T.EAP.Print.Print4NetPages.PrintCache, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public class PrintCache
    {
        public static DataRow PrintSessionCache { get; set; }
    }
}
