/*
 * Sets up the second step page of a navigator flow around one empty div with the ID gridContainer.
 * The div is created once per page instance, added to the page in Page_PreLoad and returned from
 * CollectControls keyed by its ID. This class puts no grid or data inside it, and
 * Page_LoadComplete only calls the base.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.GL.UIP.SalesCostTransform;
using Lanmeria.EAP.RWS.Base.LifeCycles;
using Lanmeria.EAP.RWS.Base.Lifecycles.Params;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Actions;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.SM.UIP;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.WebControls;
using Smart.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.SplitView;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls.Toolbar;
using Lanmeria.EAP.RWS.Base.Params;
using Ufida.T.EAP.Runtime;
using Ufida.T.EAP.Domains;
using Ufida.T.UIP.Base.ExceptionHandler.AppExceptionHandler;
using Ufida.T.FI.Common;
using Ufida.T.FI.UIP.FI2001.FI2003;
using Ufida.T.CU.UIP;
using Ufida.T.EAP.OtherInterface;
using Ufida.T.EAP.FileHandle;
using Ufida.T.EAP.OSS;
using Ufida.T.EAP.VoucherExt;
using Ufida.T.SM.DTO.WorkFlow;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;


namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDocTrans.SalesCostTransform
{
    public partial class SalesCostTransform_Step2 : NavigatorStepPage
    {

        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };

        protected override void Page_PreLoad()
        {
            this.AddControls(gridContainer);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlDictionary = new Dictionary<string, Control>();
            // The key matches the div's ID; adding the same key twice would make Dictionary.Add
            // throw.
            controlDictionary.Add("gridContainer", gridContainer);
            return controlDictionary;
        }
        protected override IController GetController(ControllerContext ctx)
        {
            // A new controller instance is returned on every call, with nothing cached in a field.
            return new SalesCostTransformController_Step2();
        }

    }
}
