/*
 * Shows a delete-confirmation dialog with two radio buttons and OK/Cancel buttons whose clicks go
 * to the client functions Btn_OK and Btn_Cancel. Page_PreLoad adds the four controls, Page_Load
 * registers their styles and InitControls sets the texts.
 */
using System;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.SM.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.FI.PW
{
	public class DeleteProcessTeamPersonConfirmDialog : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
	{
		/// <summary>
		/// radio1 and radio2 exclude each other only because both use GroupName x; giving one a
		/// different group would let both be checked.
		/// </summary>
		private readonly RadioButton radio1 = new RadioButton() { ID = "radio1", GroupName = "x" };
		private readonly RadioButton radio2 = new RadioButton() { ID = "radio2", GroupName = "x" };
		private readonly Button Button2 = new Button() { ID = "Button2", CssClass = "btn_normal" };
		private readonly Button Button1 = new Button() { ID = "Button1", CssClass = "btn_normal" };

		protected override void Page_PreLoad()
		{
			this.AddControls(new Control[]
            {
				this.radio1
			});
			this.AddControls(new Control[]
            {
				this.radio2
			});
			this.AddControls(new Control[]
            {
				this.Button2
			});
			this.AddControls(new Control[]
            {
				this.Button1
			});
		}

		protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}
		protected void Page_Load(object sender, EventArgs e)
		{
			Ufida.T.EAP.UIP.Base.BasePage basePage = new Ufida.T.SM.UIP.Base.BasePage();
			basePage.RegCtlCss(this);
			this.InitControls();
		}

		private void InitControls()
		{
            this.Title = "删除确认";
            this.radio1.Text = "删除选中行";
            this.radio2.Text = "删除选中的班组成员行";
            // radio1, which deletes the selected rows, is checked by default; radio2 targets only
            // the selected team-member rows.
            this.radio1.Checked = true;
            this.Button1.Text = "确定";
            this.Button2.Text = "取消";
            this.Button1.OnClientClick = "return Btn_OK()";
            this.Button2.OnClientClick = "return Btn_Cancel()";
		}
	}
}
