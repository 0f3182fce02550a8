// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.TableCell: System.Web's TableCell, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class TableCell : System.Web.UI.WebControls.TableCell
    {
    }
}
