// Stand-in for Ufida.T.EAP.Print.Print4NetPages.PrintCache, which no part holds: the print engine's cache of the print
// task that the print page set up, kept in the signed-in session.
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public class PrintCache
    {
        public static TPSession PrintSessionCache
        {
            get { return TPContext.Current.Session; }
        }
    }
}
