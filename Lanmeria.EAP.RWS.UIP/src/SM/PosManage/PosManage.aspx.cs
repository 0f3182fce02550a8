/*
 * Builds a search-and-list page: labels, three reference pickers (account, store, status), a
 * drop-down combo list, a search button and a grid. All of these are created as readonly fields
 * when the page object is constructed. Page_PreLoad registers each control with the page, and
 * CollectControls hands the same instances to the base page under short string keys. Rendering
 * uses the view named by ViewName, and the controller comes unchanged from the base class.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Utility;
using Lanmeria.EAP.TSystem.Web.UI.Grid;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Label = Lanmeria.EAP.TSystem.Web.UI.WebControls.Label;
using Button = Lanmeria.EAP.TSystem.Web.UI.WebControls.Button;
using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;
using TextBox = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox;
using Ufida.T.BAP.Foundation.Unit.Entities;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Foundation.Person.Entities;
using Ufida.T.BAP.Foundation.Unit.Interface;
using Ufida.T.BAP.Web.Common;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.ComponentMVC;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.Excel;
using Ufida.T.EAP.WebControls.Transfer;

namespace Lanmeria.EAP.RWS.UIP.SM.PosManage
{
    public class PosManage : TongPage
    {
        private readonly Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1 = new Ufida.T.EAP.WebControls.DropDownComboList()
        {
            ID = "DropDownComboList1",
            ShowAddButton = false
        };

        private readonly Label AccountNameLabel = new Label()
        {
            CssClass = "label",
            ID = "AccountNameLabel"
        };

        private readonly Ufida.T.EAP.WebControls.RefComboBox Account = new Ufida.T.EAP.WebControls.RefComboBox()
        {
            Width = new Unit("160px"),
            ID = "Account"
        };

        private readonly Label StoreNameLabel = new Label()
        {
            CssClass = "label",
            ID = "StoreNameLabel"
        };

        private readonly Ufida.T.EAP.WebControls.RefComboBox Store = new Ufida.T.EAP.WebControls.RefComboBox()
        {
            Width = new Unit("160px"),
            ID = "Store"
        };

        private readonly Label StatusLabel = new Label()
        {
            CssClass = "label",
            ID = "StatusLabel"
        };

        private readonly Ufida.T.EAP.WebControls.RefComboBox Status = new Ufida.T.EAP.WebControls.RefComboBox()
        {
            Width = new Unit("160px"),
            ID = "Status"
        };

        /// <summary>
        /// The click runs $T.ServerExecute('Search') in the browser and returns its result.
        /// UseSubmitBehavior is false, so the button does not act as a form submit button.
        /// </summary>
        private readonly Button Search = new Button()
        {
            CssClass = "btn_normal",
            ID = "Search",
            OnClientClick = "return $T.ServerExecute('Search');",
            UseSubmitBehavior = false
        };

        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid grid = new Ufida.T.EAP.WebControls.Grid.TongGrid()
        {
            ID = "grid"
        };

        protected override void Page_PreLoad()
        {
            // The fields already exist from their initializers, so PreLoad only attaches them.
            // Each control is added once, in the order they appear on the page.
            this.AddControls(this.DropDownComboList1);
            this.AddControls(this.AccountNameLabel);
            this.AddControls(this.Account);
            this.AddControls(this.StoreNameLabel);
            this.AddControls(this.Store);
            this.AddControls(this.StatusLabel);
            this.AddControls(this.Status);
            this.AddControls(this.Search);
            this.AddControls(this.grid);

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);


        }
        protected override Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            // The keys differ from the control IDs: AccountNameLabel is "accountLabel", Search is
            // "searchButton" and DropDownComboList1 is "dropDownList". Renaming a key changes the
            // name under which the base page sees that control.
            return new Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control>
            { {"grid",this.grid},
 { "accountLabel",this.AccountNameLabel},
 { "storeLabel",this.StoreNameLabel},
 { "statusLabel",this.StatusLabel},
 { "account",this.Account},
 { "store",this.Store},
 { "status",this.Status},
 { "searchButton",this.Search},
 { "dropDownList", this.DropDownComboList1}};
        }

        /// <summary>
        /// Delegates to the base class, so this page adds no controller logic of its own.
        /// </summary>
        protected override Ufida.T.BAP.Web.Base.IController GetController(Ufida.T.BAP.Web.Base.ControllerContext ctx)
        {
            return base.GetController(ctx);
        }

        /// <summary>
        /// Fixed view name; this page renders through "baseInfoListView" rather than a view of its
        /// own.
        /// </summary>
        protected override string ViewName
        {
            get
            {
                return "baseInfoListView";
            }
        }

    }
}
