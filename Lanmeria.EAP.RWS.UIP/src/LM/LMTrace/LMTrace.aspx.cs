/*
 * Builds a shipment tracking page with labels for logistics organisation, waybill number, customer
 * name, contact and delivery address, plus a logistics organisation list and a waybill combo box
 * that opens a separate drop-down panel. All controls are created as fields and added during
 * PreLoad. Changes in the list and the combo box call the client script functions onWljgChange and
 * onTransDocNoChange. On load the page sets up a help container for its URL and registers its type
 * for AjaxPro. Only on the first request does the inherited controller fill in values through
 * InitWebValue.
 */
using System;
using System.ComponentModel;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.WebControls;
using Ufida.T.UIP.Base.Command;
using Ufida.T.UIP.Base.CommandEvent;
using Ufida.T.UIP.Util;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.LM.UIP;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP.LM.LMTrace
{
    [AjaxNamespace("LM_LMTrace_LMTrace")]
    public class LMTrace : LMTraceController
    {
        private readonly Label lblWljg = new Label { ID = "lblWljg", Text = "物流机构" };
        private readonly ListBox lstWljg = new ListBox { ID = "lstWljg", Rows = 1, Width = new Unit("204px"), Height = new Unit("24px"), MustRenderHtml = true };
        private readonly Label lblYdh = new Label { ID = "lblYdh", Text = "运单号" };
        /// <summary>
        /// DropDownPanelID refers to the DropDownComboStoreType control by its ID string, so
        /// renaming either ID breaks the link between the box and its panel.
        /// </summary>
        private readonly RefComboBox lstYdh = new RefComboBox { ID = "lstYdh", OnValueChange = "onTransDocNoChange()", AllowAdd = false, DropDownPanelID = "DropDownComboStoreType", Width = new Unit("200px"), Height = new Unit("24px"), ReadOnly = false };
        private readonly DropDownComboList DropDownComboStoreType = new DropDownComboList { ID = "DropDownComboStoreType", ShowAddButton = false, Height = new Unit("200px") };
        private readonly Label lblKhmc = new Label { ID = "lblKhmc", Text = "客户名称" };
        private readonly Label lblShr = new Label { ID = "lblShr", Text = "联系人" };
        private readonly Label lblShdz = new Label { ID = "lblShdz", Text = "到货地址" };

        protected override void Page_PreLoad()
        {
            this.AddControls(lblWljg);
            // Seeds the list with one item whose text is "0", so the list is never empty when
            // first rendered.
            lstWljg.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem("0"));
            // A change of selection runs the client function onWljgChange, which must be defined
            // by the page's script.
            lstWljg.Attributes.Add("onchange", "onWljgChange()");
            this.AddControls(lstWljg);
            this.AddControls(lblYdh);
            this.AddControls(lblKhmc);
            this.AddControls(lblShr);
            this.AddControls(lblShdz);
            this.AddControls(lstYdh);
            // The panel is added next to the combo box that names it, so both are on the page when
            // that ID reference is resolved.
            this.AddControls(DropDownComboStoreType);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        } 

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Passes the full request URL, so the help container is tied to this page's own
                // address.
                HelpControl.PutContainer(Form, HttpContext.Current.Request.Url.ToString());
                this.Response.Expires = -1;
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(LMTrace));
                if (!this.IsPostBack)
                {
                    this.InitWebValue();
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
    }
}
