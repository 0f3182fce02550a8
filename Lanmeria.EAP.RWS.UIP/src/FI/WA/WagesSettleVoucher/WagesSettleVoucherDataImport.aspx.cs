/*
 * Uploads one spreadsheet and hands its server path back to the calling dialog. Page_PreLoad adds
 * the controls, and Page_Load reads voucherName and fills in the localized texts only for
 * WagesSettleVoucher. The AjaxPro method btnImport_Click saves the first posted file and returns a
 * script that sets window.returnValue and hides the modal.
 */
using System;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.Utils.Security;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.FI.WA.WagesSettleVoucher
{
	[AjaxNamespace("WagesSettleVoucherDataImport")]
	public class WagesSettleVoucherDataImport : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
	{
		private readonly Literal Literal1 = new Literal() { ID = "Literal1" };
		private readonly Label title1 = new Label() { ID = "title1" };
		private readonly FileUpload UpLoadControl1 = new FileUpload() { ID = "UpLoadControl1" };
		private readonly Label LabelMessage = new Label() { ID = "LabelMessage" };
		/// <summary>
		/// TextBox1 defaults to a comma; its posted value is returned in front of the file path.
		/// </summary>
		private readonly TextBox TextBox1 = new TextBox() { ID = "TextBox1", Text = "," };
		private readonly Button btnImport = new Button() { ID = "btnImport", CssClass = "btn_normal", OnClientClick = "return checkFileInfo();" };
		private readonly Label LabelRemark = new Label() { ID = "LabelRemark" };
		private string voucherName = string.Empty;

		protected override void Page_PreLoad()
		{
			this.AddControls(new Control[]
            {
				this.Literal1
			});
			this.AddControls(new Control[]
            {
				this.title1
			});
			this.AddControls(new Control[]
            {
				this.UpLoadControl1
			});
			this.AddControls(new Control[]
            {
				this.LabelMessage
			});
			this.AddControls(new Control[]
            {
				this.TextBox1
			});
			this.AddControls(new Control[]
            {
				this.btnImport
			});
			this.LabelRemark.AddStyle("color: red;");
			this.AddControls(new Control[]
            {
				this.LabelRemark
			});
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (this.Request["voucherName"] != null)
			{
				this.voucherName = this.Request["voucherName"].ToString();
			}
			// Any other or missing voucherName leaves the title, button and caption texts unset.
			if (this.voucherName.Equals("WagesSettleVoucher"))
			{
				this.Literal1.Text = this.GetGlobalResourceObject("UA", "ClientTip_Common_TitleImportData").ToString();
				this.btnImport.Text = this.GetGlobalResourceObject("UA", "ClientTip_Common_ImportData").ToString();
				this.title1.Text = this.GetGlobalResourceObject("UA", "ClientTip_Common_DataPath").ToString();
			}
			new Ufida.T.EAP.UIP.Base.BasePage().RegCtlCss(this);
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}

		[AjaxMethod]
		public PageLoadContext btnImport_Click()
		{
			PageLoadContext pageLoadContext = new PageLoadContext();
			pageLoadContext.Code = "0";
			try
			{
				HttpFileCollection files = HttpContext.Current.Request.Files;
				// Having no posted file is an error, which the catch below turns into Code 999
				// with its message.
				if (files.Count == 0)
				{
					throw new Exception("至少上传一个文件！");
				}
				this.UpLoadControl1.FileName = files[0].FileName;
				this.UpLoadControl1.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(files[0].FileName, "multiple/form-data", files[0].InputStream);
				string fileName = this.UpLoadControl1.FileName;
				try
				{
					fileName = RequestChecker.GetCleanFileName(fileName);
				}
				catch (Exception)
				{
					throw new Exception(ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType"));
				}
				// The file is saved under UserFiles with a tick-count prefix, e.g.
				// 638000000000000000_pay.xls, and the whole mapped path is lowercased.
				string filePath = base.Server.MapPath("~/UserFiles/" + System.DateTime.Now.Ticks.ToString() + "_" + fileName).ToLower();
				this.UpLoadControl1.SaveAs(filePath);
				// The returned value is the TextBox1 text, then the control character U+0011 as a
				// separator, then the path, e.g. "," + U+0011 + path, so the receiver has to split
				// on that character.
				filePath = HttpContext.Current.Request.Form.Get("TextBox1") + "\u0011" + filePath;
				string arg = JavaScriptSerializer.Serialize(filePath);
				// The value is JSON-serialized so the backslashes in the path survive inside the
				// script literal.
				string script = "window.returnValue=window.AjaxPro.toJSON(" + arg + ");frameElement.modalDialog.modal('hide');";
				this.Page.ClientScript.RegisterClientScriptBlock(base.GetType(), "Prompt", script, true);
				// The registered scripts are returned to the AJAX caller in Data.
				pageLoadContext.Data = this.Page.ClientScript.Scripts;
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
				pageLoadContext.Code = "999";
				pageLoadContext.Message = ex.Message;
			}
			return pageLoadContext;
		}
		protected void HandleException(Exception e)
		{
			Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
		}
	}
}
