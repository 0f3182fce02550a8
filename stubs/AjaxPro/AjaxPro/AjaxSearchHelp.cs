// Stand-in for AjaxPro.AjaxSearchHelp, which no part holds: written from its callers.

namespace AjaxPro
{
    public class AjaxSearchHelp
    {
    }
}
