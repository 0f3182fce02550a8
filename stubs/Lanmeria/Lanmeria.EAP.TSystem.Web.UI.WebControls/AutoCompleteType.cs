// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.AutoCompleteType: System.Web's AutoCompleteType, value for value
// (the callers name Disabled alone).
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum AutoCompleteType
    {
        None = 0,
        Disabled = 1
    }
}
