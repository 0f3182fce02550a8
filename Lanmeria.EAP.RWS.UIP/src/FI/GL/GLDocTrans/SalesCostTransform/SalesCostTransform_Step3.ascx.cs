/*
 * Sets up the third step page of a navigator flow that adds no controls of its own. Page_PreLoad
 * is empty, CollectControls returns an empty dictionary rather than null, and GetController
 * returns a new step-three controller on each call.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.GL.UIP.SalesCostTransform;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.LifeCycles;
using Lanmeria.EAP.RWS.Base.Params;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDocTrans.SalesCostTransform
{
    public partial class SalesCostTransform_Step3 : NavigatorStepPage
    {
        protected override void Page_PreLoad()
        {
      
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlDictionary = new Dictionary<string, Control>();
            // Empty, never null.
            return controlDictionary;
        }
        protected override IController GetController(ControllerContext ctx)
        {
            return new SalesCostTransformController_Step3();
        }
    }
}
