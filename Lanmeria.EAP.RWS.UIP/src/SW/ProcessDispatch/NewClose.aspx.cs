/*
 * Shows a dialog with two radio buttons and OK/Cancel buttons, titled from the Title query
 * parameter. Both radio buttons share one group, so only one can be checked, and the second starts
 * checked. Page_PreLoad adds the controls. Page_Load then registers control styles, stores the
 * trimmed Title in ctExp, sets the page title from it and wires the buttons to client functions.
 */
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.SM.UIP.Base;

namespace Lanmeria.EAP.RWS.UIP.SW.ProcessDispatch
{
    public class NewClose : PageAspx
    {
        private readonly RadioButton RadioButton1 = new RadioButton() { ID = "RadioButton1", GroupName = "rbtnUpdateType", Text = "选中行" };
        private readonly RadioButton RadioButton2 = new RadioButton() { ID = "RadioButton2", GroupName = "rbtnUpdateType", Text = "所有行", Checked = true };
        private readonly Button Button1 = new Button() { ID = "Button1", CssClass = "btn_normal" };
        private readonly Button Button2 = new Button() { ID = "Button2", CssClass = "btn_normal" };
        /// <summary>
        /// Holds the trimmed Title query value, or stays empty when Title is missing or empty.
        /// </summary>
        public string ctExp = string.Empty;

        protected override void Page_PreLoad()
        {
            this.AddControls(RadioButton1);
            this.AddControls(RadioButton2);
            this.AddControls(Button1);
            this.AddControls(Button2);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        //*----------------------------------------------------------------------*
        //  Handle the protping of this aspx, such as regist value, prepare data.
        //*----------------------------------------------------------------------*
        protected void Page_Load(object sender, EventArgs e)
        {
            Ufida.T.EAP.UIP.Base.BasePage myPage = new Ufida.T.SM.UIP.Base.BasePage();
            myPage.RegCtlCss(this);

            // A missing or empty Title is skipped, which leaves ctExp empty.
            if (this.Request.QueryString["Title"] != null && this.Request.QueryString["Title"] != string.Empty)
            {
                try
                {
                    ctExp = this.Request.QueryString["Title"].Trim();
                }
                catch
                { }
            }  
            this.Title = "选择行"; 
            // Only "1" and "2" select their own titles, and any other value, including empty, gets
            // the last title; e.g. ?Title= 2 is trimmed to "2".
            if(ctExp == "1")
            {
                this.Title = "中止";
            }
            else if (ctExp == "2")
            {
                this.Title = "中止(释放未执行量)";
            }
            else
            {
                this.Title = "取消中止";
            }         
            this.Button1.Text = "确定";
            this.Button2.Text = "取消";

            // The return value of the client function decides whether the click submits the form,
            // and false stops the postback.
            this.Button1.OnClientClick = "return Btn_OK()";
            this.Button2.OnClientClick = "return Btn_Cancel()";

        }
    }
}
