/*
 * Sets up a confirmation dialog for calculating replenishment quantities, with two allocation
 * options and a red note asking the user to confirm that priority settings are complete.
 * Page_PreLoad adds the field-built controls, and Page_Load registers styles and calls
 * InitControls. InitControls copies SourceType from the request into a hidden field and picks the
 * option texts. "FromVoucher" shows and checks the checkbox; any other value, including none, uses
 * the inventory texts and hides it.
 */
using System;
using System.Drawing;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.SM.UIP.Base;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
	public class ConfirmDialog : PageAspx
	{
		protected override void Page_PreLoad()
		{
			AddControls(SourceType);
			AddControls(radio1);
			AddControls(radio2);

			AddControls(checkBox);
			AddControls(Label1);
			AddControls(Button2);
			AddControls(Button1);
		}

		protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
			InitControls();
		}

		private void InitControls()
		{
			string sType =Request["SourceType"];
			// The request value is kept in a hidden field so it is carried on the rendered page.
			SourceType.Value = sType;
		    if (sType == "FromVoucher")
		    {
		        FromVoucher();
		    }
		    else
		    {
                FromInventory();
		    }
			Title = "计算补货数量";
			// The first option is the default in both modes.
			radio1.Checked = true;
			Label1.Text = "说明:请确认补货优先级设置完成！";
			Button1.Text = "确定";
			Button2.Text = "取消";
			// OK and Cancel run the client functions Btn_OK and Btn_Cancel and return their
			// result.
			Button1.OnClientClick = "return Btn_OK()";
			Button2.OnClientClick = "return Btn_Cancel()";
		}

		private void FromInventory()
		{
			checkBox.Visible = false;
			radio1.Text = "按照建议补货数量比分配";
			radio2.Text = "先按照优先级满足建议补货数量，然后按照建议补货数量比分配";
		}

		private void FromVoucher()
		{
		    
			// The label depends on HasSAProcessMerge, but when the "PS" function is disabled it is
			// set to the demand-quantity text in either case.
			radio1.Text = BusinessContext.Current.AccountInfo.HasSAProcessMerge ? "按照要货数量分配" : "按照订/要货数量分配";
            if (!BusinessContext.Current.AccountInfo.IsFunctionEnable("PS"))
            {
                radio1.Text = "按照要货数量分配";
            }
			radio2.Text = "按照建议补货数量比分配";
			checkBox.Text = "当库存不足时，先按照优先级分配数量";
			checkBox.Checked = true;
		}
		private readonly HiddenField SourceType = new HiddenField{ ID="SourceType"};
		/// <summary>
		/// The shared group "x" makes the two options mutually exclusive.
		/// </summary>
		private readonly RadioButton radio1 = new RadioButton{ ID="radio1" ,GroupName = "x"};
		private readonly RadioButton radio2 = new RadioButton{ ID="radio2" ,GroupName = "x"};
		private readonly CheckBox checkBox = new CheckBox { ID="checkBox"};
		private readonly Label Label1 = new Label { ID="Label1", ForeColor = ColorTranslator.FromHtml("Red") };
		private readonly Button Button2 = new Button { ID="Button2" ,CssClass = "btn_normal"};
		private readonly Button Button1 = new Button { ID="Button1" ,CssClass = "btn_normal"};
	}
}
