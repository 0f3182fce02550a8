/*
 * Sets up one step page of a navigator flow that shows a calculator and a sortable,
 * column-resizable grid. Both controls are read-only fields built once per page instance and
 * handed to AddControls in Page_PreLoad, calculator first. Only the grid is returned from
 * CollectControls. GetController returns a new controller instance on every call.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.GL.UIP.ExchangeLossProfitTransform;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.LifeCycles;
using Ufida.T.UIP.Base.ExceptionHandler.AppExceptionHandler;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls.Toolbar;
using Ufida.T.EAP.WebControls.SplitView;
using Ufida.T.EAP.WebControls.Whole;
using Ufida.T.EAP.WebControls.Expand;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.SM.DTO;
using Ufida.T.T9MDR.UIP.DomainSetup.EnumRef;
using Lanmeria.EAP.RWS.Base.Params;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDocTrans.ExchangeLossProfitTransform
{
    public partial class ExchangeLossProfitTrailInfo : NavigatorStepPage
    {

        private readonly Calculator Calculator = new Calculator() { ID = "Calculator" };
        /// <summary>
        /// Multiple selection is on, but row check boxes and automatic selection are off, and
        /// PageSize is set to 1.
        /// </summary>
        private readonly TongGrid TongGrid1 = new TongGrid()
        {
            ID = "TongGrid1",
            Height = new Unit("500px"),
            Width = new Unit("100%"),
            AllowSorting = true,
            PageSize = 1,
            SelectionMode = Smart.Web.UI.WebControls.SelectionMode.Multiple,
            ShowRowCheckBox = false,
            ColumnSizeable = true,
            AutoSelect = false,
        };
        protected override void Page_PreLoad()
        {
            this.AddControls(Calculator);
            this.AddControls(TongGrid1);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlDictionary = new Dictionary<string, Control>();
            // The key is taken from the grid's own ID, so it is "TongGrid1"; Dictionary.Add throws
            // if the same key is added twice.
            controlDictionary.Add(TongGrid1.ID, TongGrid1);
            return controlDictionary;
        }
        protected override IController GetController(ControllerContext ctx)
        {
            // No controller is cached, so each call yields a fresh instance.
            return new ExchangeLossProfitTrailInfoController();
        }
    }
}
