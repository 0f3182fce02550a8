/*
 * Sets up a navigator step page that holds an empty div and a hidden field, each created with a
 * fixed ID. Both are added to the page in Page_PreLoad and returned from CollectControls under
 * keys equal to those IDs. Nothing in this class writes content into either control, and
 * GetController returns a new controller on each call.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.GL.UIP.ExchangeLossProfitTransform;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.LifeCycles;
using Ufida.T.UIP.Base.ExceptionHandler.AppExceptionHandler;
using Ufida.T.T9MDR.UIP.DomainSetup.EnumRef;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Toolbar;
using Ufida.T.EAP.WebControls.Picker;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Filter;
using Lanmeria.EAP.RWS.Base.Params;



namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDocTrans.ExchangeLossProfitTransform
{
    public partial class ExchangeLossProfitTransform : NavigatorStepPage
    {
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };

        /// <summary>
        /// A hidden field carries a value with the page without displaying it; no value is assigned
        /// here.
        /// </summary>
        private readonly HiddenField CurrentSelected = new HiddenField() { ID = "CurrentSelected"};

        protected override void Page_PreLoad()
        {
            this.AddControls(voucherContainer);
            this.AddControls(CurrentSelected);

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlDictionary = new Dictionary<string, Control>();
            controlDictionary.Add("voucherContainer", voucherContainer);
            // Literal keys repeat the fields' IDs, so renaming an ID means changing its key here
            // to keep the two equal.
            controlDictionary.Add("CurrentSelected", CurrentSelected);
            return controlDictionary;
        }
        protected override IController GetController(ControllerContext ctx)
        {
            return new ExchangeLossProfitTransformController();
        }
    }
}
