/*
 * Declares the report body page with its Ajax namespace and no members, so its behaviour comes
 * from PageAspx.
 */
using Ufida.T.BAP.Web;
using Ufida.T.EAP.MD.Extension;
using AjaxPro;
using Ufida.T.UIP.Util;

namespace Lanmeria.EAP.RWS.UIP.MP.Report.ManufactureOrderTraceTool
{
    [AjaxNamespace("MP_ManufactureOrderTraceBody")]
    public class ManufactureOrderTraceBody : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
    }

   
}
