// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.FileUpload: System.Web's FileUpload, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class FileUpload : System.Web.UI.WebControls.FileUpload
    {
    }
}
