// Stand-in for Ufida.T.ST.UIP.Util.STAjaxHelper, which no part holds: written from its callers.

namespace Ufida.T.ST.UIP.Util
{
    public class STAjaxHelper
    {
    }
}
