// Stand-in for Lanmeria.EAP.RWS.Base.Results.ScriptResult, which no part holds: written from its callers.

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class ScriptResult
    {
    }
}
