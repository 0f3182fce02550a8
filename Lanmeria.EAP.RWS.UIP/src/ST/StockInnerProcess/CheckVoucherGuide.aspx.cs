/*
 * Builds the guide page for starting a stock check, which offers two routes: by account and by
 * inventory. Page_PreLoad styles the twenty-two label fields and adds them to the page. Page_Load
 * sets the same label instances' Text from the "ST" global resources and registers a startup
 * script with the skin name, a theme image folder and an add-privilege result. Page_LoadComplete
 * then adds placeholder replacements, reading currSkin and helpImgUrl as Page_Load left them and
 * filling the other placeholders from the page's local resources.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using Ufida.T.UIP.UAUIPrivilige;

namespace Lanmeria.EAP.RWS.UIP.ST.StockInnerProcess
{
    /// <summary>
    ///     盘点引导页面
    /// </summary>
    [AjaxNamespace("CheckVoucherGuide")]
    public class CheckVoucherGuide : PageAspx
    {
        /// <summary>
        /// Starts as "Ufida" and is overwritten in Page_Load when the session holds a "Skin" value;
        /// Page_LoadComplete then sends whichever value it has as the "currSkin" replacement.
        /// </summary>
        public string currSkin = "Ufida";
        /// <summary>
        /// Stays empty until Page_Load composes an App_Themes path into it, and is then sent as the
        /// "helpImgUrl" replacement.
        /// </summary>
        public string helpImgUrl = string.Empty;

        /// <summary>
        /// Only attaches styles and registers the labels, leaving their Text empty; Page_Load fills
        /// the Text on the same field instances, so both the style and the text end up on one
        /// control.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // The tb-rl writing mode together with the 20px width stacks the text vertically, so
            // Label1 and Label2 (the two route titles) render as narrow upright columns.
            Label1.AddStyle("Writing-mode: tb-rl; font-weight: bold; font-size: 16px; padding: 70px 0 0 14px;display:inline-block; width:20px;");
            AddControls(Label1);

            Label2.AddStyle("Writing-mode: tb-rl;font-weight: bold; font-size: 16px; padding: 70px 0 0 14px; display:inline-block; width:20px;");
            AddControls(Label2);

            // Label3 and Label6 hold the first tip line of each route and are the only tip labels
            // set bold.
            Label3.AddStyle("font-weight: bold");
            AddControls(Label3);

            AddControls(Label4);

            AddControls(Label5);

            Label6.AddStyle("font-weight: bold");
            AddControls(Label6);

            AddControls(Label7);

            AddControls(Label8);

            // Label9 to Label21 share one colour and size because they are the step captions of
            // the two routes; Label22, the start-button caption, gets no style.
            Label9.AddStyle("color:#163868;font-size:12px;");
            AddControls(Label9);

            Label10.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label10);

            Label11.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label11);

            Label12.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label12);

            Label13.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label13);

            Label14.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label14);

            Label15.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label15);

            Label16.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label16);

            Label17.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label17);

            Label18.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label18);

            Label19.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label19);

            Label20.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label20);

            Label21.AddStyle("color:#163868; font-size:12px;");
            AddControls(Label21);

            AddControls(Label22);
        }

        /// <summary>
        /// Text is empty in every initializer, so a label shows nothing until Page_Load assigns it.
        /// </summary>
        private readonly Label Label1 = new Label { ID = "Label1", Text = "" };

        private readonly Label Label2 = new Label { ID = "Label2", Text = "" };

        private readonly Label Label3 = new Label { ID = "Label3", Text = "" };

        private readonly Label Label4 = new Label { ID = "Label4", Text = "" };

        private readonly Label Label5 = new Label { ID = "Label5", Text = "" };

        private readonly Label Label6 = new Label { ID = "Label6", Text = "" };

        private readonly Label Label7 = new Label { ID = "Label7", Text = "" };

        private readonly Label Label8 = new Label { ID = "Label8", Text = "" };

        private readonly Label Label9 = new Label { ID = "Label9", Text = "" };

        private readonly Label Label10 = new Label { ID = "Label10", Text = "" };

        private readonly Label Label11 = new Label { ID = "Label11", Text = "" };

        private readonly Label Label12 = new Label { ID = "Label12", Text = "" };

        private readonly Label Label13 = new Label { ID = "Label13", Text = "" };

        private readonly Label Label14 = new Label { ID = "Label14", Text = "" };

        private readonly Label Label15 = new Label { ID = "Label15", Text = "" };

        private readonly Label Label16 = new Label { ID = "Label16", Text = "" };

        private readonly Label Label17 = new Label { ID = "Label17", Text = "" };

        private readonly Label Label18 = new Label { ID = "Label18", Text = "" };

        private readonly Label Label19 = new Label { ID = "Label19", Text = "" };

        private readonly Label Label20 = new Label { ID = "Label20", Text = "" };

        private readonly Label Label21 = new Label { ID = "Label21", Text = "" };

        private readonly Label Label22 = new Label { ID = "Label22", Text = "" };

        protected void Page_Load(object sender, EventArgs e)
        {

            helpImgUrl = Request.ApplicationPath + "/App_Themes/" + currSkin + "/images/Top/help.png";
            // The session is read twice: once to replace currSkin, and once into skinName, which
            // stays empty when no skin is stored.
            if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"] != null)
            {
                currSkin = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"].ToString();
            }
            var skin = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"];
            string skinName = string.Empty;
            if (skin != null)
            {
                skinName = skin.ToString();
            }
            // Each value is placed inside a single-quoted JavaScript string; with skin "Blue",
            // this yields ImagePath 'Blue' and ImagePath22 equal to the encoded application path
            // plus "/App_Themes/Blue/images/CheckVoucherGuide/".
            string script = "var ImagePath = '" + skinName + "';";
            string imagePath = Server.HtmlEncode(this.Request.ApplicationPath) + "/App_Themes/" + skinName + "/images/CheckVoucherGuide/";
            script += "var ImagePath22 = '" + imagePath + "';";
            // The privilege result reaches client script only as the quoted text of its ToString,
            // so script code sees a string rather than a boolean.
            var havePrivilege = UAUIPriviligeControl.HavePrevilige("ST1032", "Add");
            script += "var havePrivilige ='" + havePrivilege.ToString() + "';";

            // The last argument true makes ASP.NET wrap the code in script tags; a second
            // registration with the same type and "ddd" key during one request would be ignored.
            ClientScript.RegisterStartupScript(this.GetType(), "ddd", script, true);
            // 统一赋值
            Label1.Text = this.GetGlobalResourceObject("ST", "ST_CheckByAccount");
            // Label1 and Label2 take the two route titles; Label3-5 and Label6-8 take the three
            // tip lines of the account route and the inventory route.
            Label2.Text = this.GetGlobalResourceObject("ST", "ST_CheckByInventory");

            Label3.Text = this.GetGlobalResourceObject("ST", "ST_CheckByAccountTipLine1");
            Label4.Text = this.GetGlobalResourceObject("ST", "ST_CheckByAccountTipLine2");
            Label5.Text = this.GetGlobalResourceObject("ST", "ST_CheckByAccountTipLine3");
            Label6.Text = this.GetGlobalResourceObject("ST", "ST_CheckByInventoryTipLine1");
            Label7.Text = this.GetGlobalResourceObject("ST", "ST_CheckByInventoryTipLine2");
            Label8.Text = this.GetGlobalResourceObject("ST", "ST_CheckByInventoryTipLine3");

            // The first step list, Label9-15, includes GetQuantity and ST_AppendEmptyStock; the
            // second, Label16-21, has no quantity step and uses ST_AppendNotEmptyStock, so the two
            // sequences differ in length and content.
            Label9.Text = this.GetGlobalResourceObject("ST", "ST_LockWarehouse");
            Label10.Text = this.GetGlobalResourceObject("ST", "GetQuantity");
            Label11.Text = this.GetGlobalResourceObject("ST", "ST_AppendEmptyStock");
            Label12.Text = this.GetGlobalResourceObject("ST", "ST_PrintBlankSheet");
            Label13.Text = this.GetGlobalResourceObject("ST", "ST_FieldCheck");
            Label14.Text = this.GetGlobalResourceObject("ST", "ST_InputRealQuantity");
            Label15.Text = this.GetGlobalResourceObject("ST", "ST_Finish");

            Label16.Text = this.GetGlobalResourceObject("ST", "ST_LockWarehouse");
            Label17.Text = this.GetGlobalResourceObject("ST", "ST_PrintBlankSheet");
            Label18.Text = this.GetGlobalResourceObject("ST", "ST_FieldCheck");
            Label19.Text = this.GetGlobalResourceObject("ST", "ST_InputRealQuantity");
            Label20.Text = this.GetGlobalResourceObject("ST", "ST_AppendNotEmptyStock");
            Label21.Text = this.GetGlobalResourceObject("ST", "ST_Finish");

            // Label22 carries the start-button caption, reusing the "ST_btnStart" key.
            Label22.Text = this.GetGlobalResourceObject("ST", "ST_btnStart");
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each ReplaceTextResult pairs a placeholder Id with its text; the two skin values
            // come from fields set in Page_Load, and the rest come from local resources keyed by
            // the part after "Resources:".
            context.AddResults(new ReplaceTextResult { Id = "currSkin", Text = currSkin });
            context.AddResults(new ReplaceTextResult { Id = "helpImgUrl", Text = helpImgUrl });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByAccount", Text = this.GetLocalResourceObject("CheckByAccount").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByInventory", Text = this.GetLocalResourceObject("CheckByInventory").ToString() });

            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByAccountTipLine1", Text = this.GetLocalResourceObject("CheckByAccountTipLine1").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByAccountTipLine2", Text = this.GetLocalResourceObject("CheckByAccountTipLine2").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByAccountTipLine3", Text = this.GetLocalResourceObject("CheckByAccountTipLine3").ToString() });

            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByInventoryTipLine1", Text = this.GetLocalResourceObject("CheckByInventoryTipLine1").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByInventoryTipLine2", Text = this.GetLocalResourceObject("CheckByInventoryTipLine2").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:CheckByInventoryTipLine3", Text = this.GetLocalResourceObject("CheckByInventoryTipLine3").ToString() });

            context.AddResults(new ReplaceTextResult() { Id = "Resources:LockWarehouse", Text = this.GetLocalResourceObject("LockWarehouse").ToString() });

            context.AddResults(new ReplaceTextResult() { Id = "Resources:GetQuantity", Text = this.GetLocalResourceObject("GetQuantity").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:AppendEmptyStock", Text = this.GetLocalResourceObject("AppendEmptyStock").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:PrintBlankSheet", Text = this.GetLocalResourceObject("PrintBlankSheet").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:FieldCheck", Text = this.GetLocalResourceObject("FieldCheck").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:Finish", Text = this.GetLocalResourceObject("Finish").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:InputRealQuantity", Text = this.GetLocalResourceObject("InputRealQuantity").ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:AppendNotEmptyStock", Text = this.GetLocalResourceObject("AppendNotEmptyStock").ToString() });

            context.AddResults(new ReplaceTextResult() { Id = "Resources:btnStart", Text = this.GetLocalResourceObject("btnStart").ToString() });
            // The base handler is called last, after every replacement has been added to the
            // context.
            base.Page_LoadComplete(context);
        }

    }
}
