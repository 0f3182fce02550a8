/*
 * Builds the server controls for the replenishment option page and hands them to the "RRAView"
 * view. Page_PreLoad adds a scrollable voucher div, a tips placeholder and the OK and Cancel
 * buttons to the page. CollectControls then exposes the same four controls under lookup keys, two
 * of which differ from the controls' own IDs.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.Script;
using Ufida.T.EAP.Metadata.Domain;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.BAP.Web.Base;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
    public class RRAOption : TongPage
    {
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly PlaceHolder onlineTips = new PlaceHolder() { ID = "onlineTips", EnableViewState = false, };
        /// <summary>
        /// Ok's click handler returns whatever BtnOKClick() returns, while Cancel's handler always
        /// ends with return false after calling BtnExitClick().
        /// </summary>
        private readonly Button Ok = new Button() { ID = "Ok", TabIndex = 2002, AccessKey = "O", OnClientClick = "return BtnOKClick();", CssClass = "btn_normal" };
        private readonly Button Cancel = new Button() { ID = "Cancel", TabIndex = 2004, AccessKey = "C", OnClientClick = "BtnExitClick();return false;", CssClass = "btn_normal" };

        protected override void Page_PreLoad()
        {
            voucherContainer.AddStyle("overflow: auto");
            this.AddControls(voucherContainer);
            this.AddControls(onlineTips);
          
            this.AddControls(Ok);
            this.AddControls(Cancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The keys are not the control IDs: "btnOK" maps to the button with ID "Ok" and
            // "btnCancle" (spelled this way) to "Cancel", so any lookup must use these exact key
            // strings.
            return new Dictionary<string, Control> {
                { "voucherContainer", voucherContainer },
                { "onlineTips", onlineTips },
                { "btnOK", Ok },
                { "btnCancle", Cancel }
            };
        }

        protected override string ViewName
        {
            get { return "RRAView"; }
        }
    }
}
