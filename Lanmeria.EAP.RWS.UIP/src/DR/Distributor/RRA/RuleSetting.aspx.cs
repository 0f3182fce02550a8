/*
 * Builds the replenishment rule-setting page for the "RuleSettingView" view. The constructor
 * creates a locked enum drop-down, a grid header placeholder, a grid container and three
 * instruction table cells. Page_PreLoad adds them all. CollectControls exposes every control
 * except the drop-down. OnLoad then sets the drop-down's enum filter after the base load has run.
 */
using System;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Util.Lang;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.Licence;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.BAP.Msg;
using Ufida.T.DI.UIP.RRA;
using System.Collections.Generic;




namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
    public class ReplenishmentRuleSetting : TongPage
    {
        
        /// <summary>
        /// These readonly fields are set only in the constructor, which runs before Page_PreLoad
        /// adds them to the page.
        /// </summary>
        private readonly RefComboBox ddl_RRARuleObj;
        private readonly PlaceHolder gridHeader;
        private readonly HtmlGenericControl gridContainer;
        private readonly HtmlTableCell instructiontitle;
        private readonly HtmlTableCell instructioncontent;
        private readonly HtmlTableCell instructionnote;

        protected override void Page_PreLoad()
        {
            this.AddControls(ddl_RRARuleObj);
            this.AddControls(gridHeader);

            // The grid container takes the full height of its parent.
            gridContainer.AddStyle("height: 100%;");
            this.AddControls(gridContainer);

            this.AddControls(instructiontitle);
            this.AddControls(instructioncontent);
            this.AddControls(instructionnote);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// ddl_RRARuleObj is not in this map. gridHeader is exposed under "grid-header", not its
        /// ID.
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>
            {
                { "grid-header", gridHeader },
                { "gridContainer", gridContainer },
                { "instructiontitle", instructiontitle },
                { "instructioncontent", instructioncontent },
                { "instructionnote", instructionnote }
             };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The lookup and the drop-down list use the same filter: enum items with idEnum '478'
            // and CustomUse '0'.
            ddl_RRARuleObj.RefWhere = "idEnum= '478' and CustomUse='0'";
            ddl_RRARuleObj.DropDownWhere = "idEnum= '478' and CustomUse='0'";
        }

        protected override string ViewName
        {
            get { return "RuleSettingView"; }
        }


        public ReplenishmentRuleSetting()
        {
            // A drop-down-list style combo over Eap_EnumItemDTO that shows the combo button but
            // not the reference button, with empty edit and add pages.
            RefComboBox refComboBox = new RefComboBox()
            {
                ID = "ddl_RRARuleObj",
                Width = new Unit("150px"),
                AutoHover = false,
                AllowColumnSet = false,
                AutoLoadData = true,
                DropDownPanelID = "DropDownComboList",
                DropDownStyle = EnumDropDownStyle.DropDownList,
                RefObject = "Eap_EnumItemDTO",
                ShowRefButton = false,
                ShowComboButton = true,
                RefEditPage = "",
                RefAddPage = "",
            };


            // The combo is disabled and not editable, so users cannot change it. It shows all enum
            // items, and a change calls the client function ddlSelectedValueChanged().
            refComboBox.AllowEdit = false;
            refComboBox.Enabled = false;
            refComboBox.IsShowAllEnumItems = true;
            refComboBox.OnRefChanged = "ddlSelectedValueChanged()";

            ddl_RRARuleObj = refComboBox;

            gridHeader = new PlaceHolder { ID = "gridHeader" };

            gridContainer = new HtmlGenericControl("div")
            {
                ID = "gridContainer"
            };

            // The title cell renders as a left-aligned header cell, while the content and note
            // cells use the default cell type.
            instructiontitle = new HtmlTableCell("th")
            {
                Align = "left",
                ID = "instructiontitle"
            };
            instructioncontent = new HtmlTableCell { ID = "instructioncontent" };
            instructionnote = new HtmlTableCell { ID = "instructionnote" };
        }
    }
}
