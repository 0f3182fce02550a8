/*
 * Shows a titled message page about multiple batches. It also hands the localized batch error text
 * to client script as the variable multiBatchError.
 */
using System;
using System.Text;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;

namespace Lanmeria.EAP.RWS.UIP.UA.CommonPage {
	public partial class MultiBatch : PageAspx {
        private readonly Label label1 = new Label(){
            ID = "label1"
        };

		protected override void Page_PreLoad() {
			this.AddControls(label1);
		}

		protected override void Page_LoadComplete(PageLoadContext context) {
			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e) {
			ResponseScript();
		}

        private void ResponseScript() {
            StringBuilder scriptBuilder = new StringBuilder();
			this.Title = this.GetGlobalResourceObject("SCM", "MultiBatchTitle").ToString();
            label1.Text = this.GetGlobalResourceObject("SCM", "MultiBatchMessage").ToString();
            //错误提示文本
            scriptBuilder.Append("var multiBatchError='" + this.GetGlobalResourceObject("SCM", "MultiBatchError").ToString() + "';");
            // This overload does not add script tags, so they are written into the string. The key
            // "errorScript" keeps the block from being registered twice for this page type.
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "errorScript", "<script type='text/javascript'>" + scriptBuilder.ToString() + "</script>");
        }
    }
}
