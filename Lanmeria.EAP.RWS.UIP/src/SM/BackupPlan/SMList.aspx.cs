/*
 * Hosts a list page made of a grid, a tips placeholder, Save and Cancel buttons that start hidden,
 * and a drop-down combo list. Page_PreLoad adds all five controls to the page. CollectControls
 * gives the view keys for four of them; the drop-down gets none. The page renders through the
 * "baseInfoListView" view with the base controller.
 */
using AjaxPro;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.Voucher.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Data.Filter;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.UIP.Util;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Responses;
using Lanmeria.EAP.RWS.Base.Interfaces;
using Ufida.T.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI;

namespace Lanmeria.EAP.RWS.UIP.SM.BackupPlan
{
    public class SMList : TongPage
    {
        private readonly TongGrid grid = new TongGrid { ID = "grid" };

        private readonly PlaceHolder tipsContainer = new PlaceHolder { ID = "tipsContainer" };

        /// <summary>
        /// Save starts invisible. Its click returns the result of ServerExecute('Save'), so a false
        /// result cancels the default action.
        /// </summary>
        private readonly Button Save = new Button
        {
            CssClass = "btn_normal big",
            ID = "Save",
            OnClientClick = "return $T.ServerExecute('Save');",
            UseSubmitBehavior = false,
            Visible = false
        };

        /// <summary>
        /// Cancel's click always returns false after running 'Cancel', so the button's default
        /// action never follows.
        /// </summary>
        private readonly Button Cancel = new Button
        {
            CssClass = "btn_normal big",
            ID = "Cancel",
            OnClientClick = "$T.ServerExecute('Cancel');return false;",
            UseSubmitBehavior = false,
            Visible = false
        };

        /// <summary>
        /// The add button is hidden. This control is added to the page but is not given a key in
        /// CollectControls.
        /// </summary>
        private readonly DropDownComboList DropDownComboList = new DropDownComboList { ID = "DropDownComboList", ShowAddButton = false };

        protected override void Page_PreLoad()
        {
            this.AddControls(grid);
            this.AddControls(tipsContainer);
            this.AddControls(Save);
            this.AddControls(Cancel);
            this.AddControls(DropDownComboList);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The grid keeps its own ID as its key, while the tips placeholder and both buttons
            // are mapped to lowercase view names.
            return new Dictionary<string, Control>
            {
                {"grid", grid},
                {"tips", tipsContainer},
                {"save", Save},
                {"cancel", Cancel}
            };
        }

        /// <summary>
        /// This override only passes the context on to the base controller lookup.
        /// </summary>
        protected override IController GetController(ControllerContext ctx)
        {
            return base.GetController(ctx);
        }
        protected override string ViewName
        {
            get
            {
                return "baseInfoListView";
            }
        }
    }
}
