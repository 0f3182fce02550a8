// Stand-in for Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control.CallType, which no part holds: written from its callers.

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    public enum CallType
    {
        Search
    }
}
