/*
 * Builds a dialog for batch-changing labour prices. The readonly fields create two labels, two
 * radio buttons, a combo box and two buttons. Page_PreLoad adds these controls to the page, one
 * per AddControls call. Page_Load registers the control styles, then InitControls sets the title
 * and texts. The OK and Cancel buttons pass their clicks to the client functions Btn_OK and
 * Btn_Cancel, and no server handler reads the dialog's choices here.
 */
using System;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.SM.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls;

namespace Lanmeria.EAP.RWS.UIP.FI.PBC.PriceSetting
{
	public class BatchUpdateLabourPrice : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
	{
		private readonly Label Label3 = new Label() { ID = "Label3" };
		private readonly Label Label5 = new Label() { ID = "Label5" };
		/// <summary>
		/// Both radio buttons share the group rbtnUpdateType, so only one can be checked.
		/// RadioButton2, which updates all queried items, starts checked.
		/// </summary>
		private readonly RadioButton RadioButton1 = new RadioButton() { ID = "RadioButton1", GroupName = "rbtnUpdateType" };
		private readonly RadioButton RadioButton2 = new RadioButton() { ID = "RadioButton2", GroupName = "rbtnUpdateType", Checked = true };
		private readonly TextComboBox TextComboBox1 = new TextComboBox() { ID = "TextComboBox1", BeforeDropDown = "TextComboBoxBeforeDropDown()" };
		private readonly Button Button2 = new Button() { ID = "Button2", CssClass = "btn_normal" };
		private readonly Button Button1 = new Button() { ID = "Button1", CssClass = "btn_normal" };

		protected override void Page_PreLoad()
		{
			this.AddControls(new Control[]
            {
				this.Label3
			});
			this.AddControls(new Control[]
            {
				this.Label5
			});
			this.AddControls(new Control[]
            {
				this.RadioButton1
			});
			this.AddControls(new Control[]
            {
				this.RadioButton2
			});
			this.AddControls(new Control[]
            {
				this.TextComboBox1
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
			// Styles are registered through a new BasePage instance that is handed this page.
			basePage.RegCtlCss(this);
			this.InitControls();
		}

		private void InitControls()
		{
            this.Title = "批量修改";
            this.Label3.Text = "被调整值：工价";
            this.Label5.Text = "计算公式";
            this.RadioButton1.Text = "只修改选中项";
            this.RadioButton2.Text = "修改查询出的所有项";
            this.Button1.Text = "确定";
            this.Button2.Text = "取消";
            this.Button1.OnClientClick = "return Btn_OK()";
            this.Button2.OnClientClick = "return Btn_Cancel()";
		}
	}
}
