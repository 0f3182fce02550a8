using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.App_Code.Results
{
    /// <summary>
    /// What a MultiPage control becomes in the page's results (registered by RWSSetings.Init).
    /// </summary>
    public class MultiPageResult : ControlResult
    {
    }
}
