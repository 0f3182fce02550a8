// Stand-in for Smart.Web.UI.WebControls.EditMode, which no part holds: written from its callers.

namespace Smart.Web.UI.WebControls
{
    public enum EditMode
    {
        ClickOnce,
        ReadOnly,
        Unlock
    }
}
