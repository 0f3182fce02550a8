/*
 * Sets up a navigator step page holding a calculator and a sortable, column-resizable grid. The
 * two controls are read-only fields with fixed IDs. They are added to the page in Page_PreLoad,
 * calculator before grid, and both are returned from CollectControls under keys equal to their
 * IDs. Page_LoadComplete adds nothing beyond the base call, and GetController returns a new
 * controller instance each time.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.GL.UIP.ExchangeLossProfitTransform;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.RWS.Base.Params;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.LifeCycles;
using Ufida.T.UIP.Base.ExceptionHandler.AppExceptionHandler;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls.Toolbar;
using Ufida.T.EAP.WebControls.SplitView;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.WebControls.Whole;
using Ufida.T.EAP.WebControls.Expand;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.FI.DTO;
using Ufida.T.FI.Common;
using Ufida.T.EAP.WebControls.Query;
using Smart.Web.UI.WebControls;


namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDocTrans.ExchangeLossProfitTransform
{
    public partial class ExchangeTransformCurrency : NavigatorStepPage
    {
        private readonly Calculator Calculator = new Calculator() { ID = "Calculator" };
        /// <summary>
        /// Multiple selection is enabled while row check boxes and automatic selection are off;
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

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlDictionary = new Dictionary<string, Control>();
            // These literal keys must be kept equal to the IDs set on the fields above;
            // Dictionary.Add throws on a repeated key.
            controlDictionary.Add("Calculator", Calculator);
            controlDictionary.Add("TongGrid1", TongGrid1);

            return controlDictionary;
        }
        protected override IController GetController(ControllerContext ctx)
        {
            return new ExchangeTransformCurrencyController();
        }
    }
}
