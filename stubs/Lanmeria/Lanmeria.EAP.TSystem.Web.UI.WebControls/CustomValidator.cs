// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.CustomValidator: System.Web's CustomValidator, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class CustomValidator : System.Web.UI.WebControls.CustomValidator
    {
    }
}
