// Stand-in for Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control.Formula_FuncSearchEventHandler: the formula control's search of
// functions by name or title (the page that holds the control answers it: [0] the list, [1] the definitions' XML).
namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    public delegate string[] Formula_FuncSearchEventHandler(string nameOrTitile);
}
