/*
 * Wizard step page exposed to AjaxPro under the namespace _2SelectInventory that adds nothing to
 * the base PageAspx behaviour; its only override passes load completion to the base class
 * unchanged.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Web.Base;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Web.Config;
using Ufida.T.EAP.Resource;
using Ufida.T.EAP.Log;

using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.PRA
{
    [AjaxPro.AjaxNamespace("_2SelectInventory")]
    public partial class _2SelectInventory : PageAspx
    {
        #region UFIDA自定义扩展代码
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
            
        }
        #endregion
    }
}
