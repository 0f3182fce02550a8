// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBoxMode: the same modes as System.Web's TextBoxMode.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum TextBoxMode
    {
        SingleLine,
        MultiLine,
        Password
    }
}
