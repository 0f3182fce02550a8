// Stand-in for Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control.CallType, which no part holds: the formula control's callbacks.

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    public enum CallType
    {
        Search,
        FuncType,
        Verify
    }
}
