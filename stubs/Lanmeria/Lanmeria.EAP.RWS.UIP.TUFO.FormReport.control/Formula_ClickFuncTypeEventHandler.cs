// Stand-in for Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control.Formula_ClickFuncTypeEventHandler: the formula control's choice of
// a function type (the page that holds the control answers with the type's definitions as XML).
namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    public delegate string Formula_ClickFuncTypeEventHandler(string funcTypeId);
}
