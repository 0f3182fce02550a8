// Stand-in for Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control.Formula_VerifyFormulaEventHandler: the formula control's check of a
// formula (the page that holds the control answers it).
namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    public delegate bool Formula_VerifyFormulaEventHandler(string formula);
}
