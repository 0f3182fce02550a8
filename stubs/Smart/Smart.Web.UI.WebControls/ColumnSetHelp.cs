// Stand-in for Smart.Web.UI.WebControls.ColumnSetHelp, which no part holds: the page base's column sets under this name.
namespace Smart.Web.UI.WebControls
{
    public class ColumnSetHelp : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx.ColumnSetHelp
    {
    }
}
