// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.RequiredFieldValidator: System.Web's, as the platform's controls derive from it;
// with no markup to name the control that it validates, it validates none.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class RequiredFieldValidator : System.Web.UI.WebControls.RequiredFieldValidator
    {
        protected override bool ControlPropertiesValid()
        {
            return string.IsNullOrEmpty(ControlToValidate) || base.ControlPropertiesValid();
        }
    }
}
