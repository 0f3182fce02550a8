using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.App_Code.Results
{
    /// <summary>
    /// What a Tab control becomes in the page's results (registered by RWSSetings.Init).
    /// </summary>
    public class TabResult : ControlResult
    {
    }
}
