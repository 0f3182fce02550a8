// Stand-in for Smart.Web.UI.WebControls.SelectionMode, which no part holds: written from its callers.

namespace Smart.Web.UI.WebControls
{
    public enum SelectionMode
    {
        Multiple,
        ExtendedMultiple
    }
}
