// Stand-in for Ufida.T.UIP.Util.ListPrintHelper, which no part holds: written from its callers.

namespace Ufida.T.UIP.Util
{
    public class ListPrintHelper
    {
    }
}
