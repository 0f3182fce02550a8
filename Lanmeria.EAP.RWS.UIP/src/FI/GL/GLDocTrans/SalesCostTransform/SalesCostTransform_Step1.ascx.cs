/*
 * Sets up the first step page of a navigator flow around a single empty div with the ID
 * voucherContainer. The div is added in Page_PreLoad and returned from CollectControls under that
 * same name. Page_LoadComplete only calls the base, and GetController returns a new step-one
 * controller each time.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.GL.UIP.SalesCostTransform;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls.Toolbar;
using Ufida.T.EAP.WebControls.SplitView;


namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDocTrans.SalesCostTransform
{
    public partial class SalesCostTransform_Step1 : NavigatorStepPage
    {
        /// <summary>
        /// Starts empty, and nothing in this class writes content into it.
        /// </summary>
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };

        protected override void Page_PreLoad()
        {
            this.AddControls(voucherContainer);

        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlDictionary = new Dictionary<string, Control>();
            controlDictionary.Add("voucherContainer", voucherContainer);
            return controlDictionary;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            return new SalesCostTransformController_Step1();
        }
    }
}
