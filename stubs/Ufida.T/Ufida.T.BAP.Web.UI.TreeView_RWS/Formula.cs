// Stand-in for Ufida.T.BAP.Web.UI.TreeView_RWS.Formula, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.UI.TreeView_RWS
{
    public class Formula
    {
    }
}
