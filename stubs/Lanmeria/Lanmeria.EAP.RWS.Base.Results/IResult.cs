// Stand-in for Lanmeria.EAP.RWS.Base.Results.IResult: what a page hands back to the RWS host beside its controls.
using System.Web.UI;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public interface IResult
    {
        void Render(HtmlTextWriter writer);
    }
}
