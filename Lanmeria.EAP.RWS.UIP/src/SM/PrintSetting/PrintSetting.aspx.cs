/*
 * Hosts an editable settings grid and a calculator control on a page derived from
 * PrintSettingController. Both controls are built in the constructor, added in Page_PreLoad, and
 * the grid is exposed to the base class through CurGrid. Page_LoadComplete adds a text replacement
 * taken from the global "Voucher" resource before running the base step, and OnPreRender registers
 * control CSS through a BasePage helper.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Smart.Web.UI.WebControls;
using System.Drawing;
using Ufida.T.EAP.WebControls;
using Ufida.T.SM.UIP.PrintSetting;
using Ufida.T.EAP.WebControls.Grid;
using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;

namespace Lanmeria.EAP.RWS.UIP.SM.PrintSetting
{
    public class PrintSetting : PrintSettingController
    {
        #region 聚合控件声明区

        private readonly TongGrid SettingGrid;
        private readonly Calculator Calculator;
        #endregion

        protected override void Page_PreLoad()
        {
            this.AddControls(this.SettingGrid);
            this.AddControls(this.Calculator);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // The result replaces the element text keyed "Resources.Voucher.Voucher8135" with the
            // global resource value of the same name.
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "Resources.Voucher.Voucher8135",
                    Text = GetGlobalResourceObject("Voucher", "Voucher8135")
                });
            base.Page_LoadComplete(context);
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            // A new BasePage is created only to call RegCtlCss for this page.
            BasePage page = new BasePage();
            page.RegCtlCss(this.Page);
        }

        public override TongGrid CurGrid
        {
            get
            {
                return this.SettingGrid;
            }
        }

        public PrintSetting()
        {
            // The fields are readonly, so they are set here, before Page_PreLoad adds them.
            // CurrentRowIndex -1 starts the grid with no current row, and ReadOnly false lets
            // cells be edited.
            this.SettingGrid = new TongGrid()
            {
                RowHeaderWidth = new Unit("35"),
                ID = "SettingGrid",
                Width = new Unit("850"),
                ActiveCellColor = ColorTranslator.FromHtml("LightSteelBlue"),
                RowHeaderVisible = false,
                CurrentRowIndex = -1,
                FillMargins = false,
                ShowRowCheckBox = false,
                BorderWidth = new Unit("0"),
                ReadOnly = false,
                StatusBarVisible = false
            };
            this.Calculator = new Calculator()
            {
                ID = "Calculator"
            };
        }
    }
}
