/*
 * Builds the results page of a wizard step: a row of script-only buttons, a grid, and an Ajax
 * submit handler. Page_PreLoad adds the controls to the page, and CollectControls hands the same
 * instances to the base page under fixed keys. Each button's OnClientClick calls a
 * voucherController function and then returns false, so clicking runs client script and never
 * posts the form. Submitting goes through the Ajax entry point. It wraps the controller's submit
 * in ProcessPostData. When a platform exception is caught, it registers a return address as a
 * startup script.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base.BaseEntity;
using Lanmeria.EAP.RWS.Base.Constants;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Managers;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Constants;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.PubEnum;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.MP.UIP;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MultiIntoProduction
{
     public class MipProductionResultQuery : NavigatorStepPage
    {
        private readonly Button btnExport = new Button { ID = "btnExport", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = "", OnClientClick = " voucherController.Export();return false;" };
	    private readonly Button btnPrint = new Button { ID = "btnPrint", UseSubmitBehavior = false, CssClass = "btn_normal",Width = new Unit("100px"), Text = "", OnClientClick = " voucherController.ListPrint();return false;" };
	    private readonly Button btnPrintPreview = new Button { ID = "btnPrintPreview", UseSubmitBehavior = false, CssClass = "btn_normal",Width = new Unit("100px"), Text = "", OnClientClick = " voucherController.PrintPreview();return false;" };
        private readonly Button btnShowResult = new Button { ID = "btnShowResult", UseSubmitBehavior = false, CssClass = "btn_normal",Width = new Unit("100px"), Text = "", OnClientClick = "voucherController.ShowResult();return false;" };
        private readonly Button btnColumn = new Button() { ID = "btnColumn", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = "", OnClientClick = "btnColumnSet_Click();return false;" };
        private readonly Button btnNewProduct = new Button() { ID = "btnNewProduct", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = "", OnClientClick = "voucherController.ExcuteNavigator('newProduct');return false;" };
        private readonly Button btnExit = new Button() { ID = "btnExit", UseSubmitBehavior = false, CssClass = "btn_normal", Width = new Unit("100px"), Text = "", OnClientClick = "voucherController.ExcuteNavigator('exit');return false;" };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid grid = new TongGrid { ID = "grid", Height = new Unit("100%") };

        protected override void Page_PreLoad()
        {
            AddControls(btnExport);

            AddControls(btnPrint);

           AddControls(btnPrintPreview);

           AddControls(btnShowResult);

           AddControls(btnColumn);

            AddControls(btnNewProduct);

            AddControls(btnExit);

            AddControls(grid);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The grid is keyed as "divVoucherGrid" while its control ID is "grid", so a lookup in
            // this dictionary must use the key, not the ID.
            return new Dictionary<string, Control>
                {
                    {"btnExport",btnExport}, 
                    {"btnPrint",btnPrint}, 
                    {"btnPrintPreview",btnPrintPreview},
                    {"btnShowResult",btnShowResult},
                    {"btnColumn",btnColumn},
                    {"divVoucherGrid",grid},
                    {"btnExit",btnExit},
                    {"btnNewProduct",btnNewProduct}
                };
        }

         /// <summary>
         /// 提交当前导航步骤
         /// </summary>
         /// <returns></returns>
         [AjaxPro.AjaxMethod]
         public PageLoadContext NSubmitButton_Click()
         {
             // IsPostBack is set before ProcessPostData runs, so the delegate below executes with
             // the page already in postback state.
             IsPostBack = true;

             return ProcessPostData(delegate(PageLoadContext ctx)
                                        {
                                            NSubmitButton_Click(ctx);
                                        });
         }
         /// <summary>
         /// 提交当前导航步骤,出现平台异常时取回返回地址并注册为启动脚本
         /// </summary>
         public PageLoadContext NSubmitButton_Click( PageLoadContext context)
         {
             string returnUrl = "";
             // This removes from the form whichever control the posted __EVENTTARGET field names,
             // and it does so before the controller's submit runs.
             Form.Controls.Remove(this.FindControl(Request.Form["__EVENTTARGET"]));
             try
             {
                 ((CurrentController as NavigatorStepControllerBase)).submitButton_Click();
             }
             catch (Exception ex)
             {
                // Only a PlatformException yields a return address. Any other exception is
                // rethrown to the caller.
                if (ex is Ufida.T.EAP.ErrorInfo.PlatformException)
                 {
                    returnUrl = ReturnPayload.Data.ToString();
                    // This cuts off a leading character plus the six-character literal prefix, so
                    // Substring(7) turns a payload of "/" + prefix + "Home.aspx" into "Home.aspx".
                    // The payload must be at least seven characters long, or Substring throws.
                    returnUrl = returnUrl.Substring(1 + "tplus/".Length);
                 }
                 else
                 {
                     throw;
                 }
             }

             // Code "0" is set on both the normal path and the caught-PlatformException path.
             // returnUrl stays empty unless that exception occurred, so on a normal submit the
             // script registered below has an empty body.
             context.Code = "0";
             context.Data = Page.ClientScript.Scripts;
             // The fourth argument asks for script tags to be wrapped around returnUrl, which is
             // emitted as the script text itself.
             ClientScript.RegisterStartupScript(GetType(), "url", returnUrl, true);
             return context;
         }
    }
}
