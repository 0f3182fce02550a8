// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Table: System.Web's Table, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class Table : System.Web.UI.WebControls.Table
    {
    }
}
