// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.TableRow: System.Web's TableRow, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class TableRow : System.Web.UI.WebControls.TableRow
    {
    }
}
