// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.ListSelectionMode: System.Web's ListSelectionMode, value for value.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum ListSelectionMode
    {
        Single = System.Web.UI.WebControls.ListSelectionMode.Single,
        Multiple = System.Web.UI.WebControls.ListSelectionMode.Multiple
    }
}
