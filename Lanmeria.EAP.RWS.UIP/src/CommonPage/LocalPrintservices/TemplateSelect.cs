/*
 * Lets a user choose which print templates of a voucher are selected, using a two-list control. On
 * the first request Page_Load fills the left list with the voucher's templates and the right list
 * with those GetSelectTemplateList returns for the current user, then writes the voucher name and
 * isnewprint flag into page script. ButtOk_Click gets both lists back as text, marks each template
 * of the voucher as selected or not, and saves it through the print service. It then registers a
 * script that shows a success message and closes the window.
 */
namespace Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices {
    using AjaxPro;
    using Lanmeria.EAP.RWS.UIP.CommonPage.printservices;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.DataStruct.Web.Meta.Page;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.Print.Controller;
    using Ufida.T.EAP.Print.DTO;
    using Ufida.T.EAP.Print.Interface;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.EAP.UIP.Base;
    
    
    [AjaxPro.AjaxNamespaceAttribute("TemplateSelect")]
    public class TemplateSelect: BasePage {
        
        private readonly DoubleSelectList DoubleSelectList1 = new DoubleSelectList() {
                ID = "DoubleSelectList1"};
        
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button ButtOk = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {
                ID = "ButtOk", 
                Text = "确定", 
                OnClientClick = "return validate();"};
        
        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        
        protected override void Page_PreLoad() {
            this.AddControls(new Control[] {
                        this.DoubleSelectList1});
            this.AddControls(new Control[] {
                        this.ButtOk});
        }
        
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context) {
            base.Page_LoadComplete(context);
        }
        
        protected void Page_Load(object sender, System.EventArgs e) {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(TemplateSelect));
            // Expires = -1 makes the response expire at once, so the browser fetches the page
            // again each time.
            Response.Expires = -1;
            if ((this.Page.IsPostBack == false)) {
                string VoucherName = Request.QueryString["VoucherName"];
                string isnew = Request.QueryString["isnewprint"];
                // Without a VoucherName in the query the lists stay empty, but the script
                // variables are still written.
                if ((VoucherName + string.Empty) != string.Empty) {
                    this.LoadItems(VoucherName, isnew);
                }
                // Both values are JavaScript-string encoded, so quotes or line breaks in them are
                // escaped inside the single-quoted literals.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PrintPage", ("var voucherName = \'" + (System.Web.HttpUtility.JavaScriptStringEncode(VoucherName) + ("\';var isnew = \'" + (System.Web.HttpUtility.JavaScriptStringEncode(isnew) + "\';")))));
            }
        }
        
        private void LoadItems(string voucherName, string isnew) {
            this.DoubleSelectList1.LeftTitle = "未选择模版";
            this.DoubleSelectList1.RightTitle = "已选择模版";
            IList<PrintTemplateDTO> TemplateList = null;
            // A null isnew lists every template of the voucher; any other value, even an empty
            // one, limits the lists to templates with isnewprint=1.
            if ((isnew == null)) {
                TemplateList = this.printService.GetTemplateList(voucherName);
            }
            else {
                TemplateList = this.printService.GetTemplateList(voucherName, " and isnewprint=1");
            }
            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem li = null;
            foreach (PrintTemplateDTO info in TemplateList) {
                li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                li.Text = info.Title;
                // IsDefault is cleared before the value is built, so its second field is always
                // "False"; e.g. ID 12 with IsBackup false gives a value starting "12,False,False,"
                // followed by the template type.
                info.IsDefault = false;
                li.Value = (info.ID?.ToString() + ("," + (info.IsDefault.ToString() + ("," + (info.IsBackup.ToString() + ("," + info.TemplateType.ToString()))))));
                this.DoubleSelectList1.Items.Add(li);
            }
            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItemCollection listItems = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItemCollection();
            UserInfo info2 = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as UserInfo;
            if ((isnew == null)) {
                // Without isnew, the selected list is limited to templates whose isnewprint is not
                // 1.
                TemplateList = this.printService.GetSelectTemplateList(voucherName, "and isnewprint <>1", info2.UserID, "");
            }
            else {
                TemplateList = this.printService.GetSelectTemplateList(voucherName, " and isnewprint=1", info2.UserID, "");
            }
            foreach (PrintTemplateDTO info3 in TemplateList) {
                li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                li.Text = info3.Title;
                info3.IsDefault = false;
                li.Value = (info3.ID?.ToString() + ("," + (info3.IsDefault.ToString() + ("," + (info3.IsBackup.ToString() + ("," + info3.TemplateType.ToString()))))));
                listItems.Add(li);
            }
            this.DoubleSelectList1.SetSelectItems(listItems);
        }
        
        
        
        /// <summary>
        /// Each item is separated by '|', and only its first comma-separated field, the template
        /// id, is used to match templates. When voucherName is non-empty, every template of the
        /// voucher is reset, matched against both lists and saved, including templates found in
        /// neither list.
        /// </summary>
        [AjaxPro.AjaxMethodAttribute]
        public string ButtOk_Click(string voucherName, string isnew, string leftItems, string rightItems) {
            if ((voucherName + string.Empty) != string.Empty) {
                IList<PrintTemplateDTO> TemplateList = null;
                if ((isnew == null)) {
                    TemplateList = this.printService.GetTemplateList(voucherName);
                }
                else {
                    TemplateList = this.printService.GetTemplateList(voucherName, " and isnewprint=1");
                }
                string[] select = rightItems.Split('|');
                string[] leftary = leftItems.Split('|');
                for (int i = 0; (i < TemplateList.Count); i++) {
                    TemplateList[i].IsSelect = false;
                    foreach (string item in select) {
                        // object.Equals compares the template's ID with the id text taken from the
                        // item.
                        if (object.Equals(TemplateList[i].ID, item.Split(',')[0].ToString())) {
                            TemplateList[i].IsSelect = true;
                            TemplateList[i].Status = Ufida.T.EAP.Domains.DTOStatus.Updated;
                        }
                    }
                    // The left list is checked after the right one, so an id present in both ends
                    // up not selected, and its IsDefault is cleared as well.
                    foreach (string item1 in leftary) {
                        if (object.Equals(TemplateList[i].ID, item1.Split(',')[0].ToString())) {
                            TemplateList[i].IsSelect = false;
                            TemplateList[i].Status = Ufida.T.EAP.Domains.DTOStatus.Updated;
                            TemplateList[i].IsDefault = false;
                        }
                    }
                    // One Update call per template, so a voucher with n templates makes n separate
                    // saves.
                    this.printService.Update(TemplateList[i]);
                }
            }
            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem li = null;
            bool isFirst = true;
            object userinfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            string[] select1 = rightItems.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            string[] leftary1 = leftItems.Split('|');
            foreach (string item in select1) {
                if (((item.Split(',')[1].ToLower() == "true") 
                            && isFirst)) {
                    li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                    li.Value = ((item.Split(',')[0] + ("," + (item.Split(',')[1] + ("," + item.Split(',')[2])))));
                    li.Text = item.Split(',')[4];
                    isFirst = false;
                }
            }
            if (isFirst) {
                bool isLastFirst = true;
                foreach (string item in select1) {
                    if (((item.Split(',')[2].ToLower() == "false") 
                                && isLastFirst)) {
                        isLastFirst = false;
                    }
                }
                if (isLastFirst) {
                    foreach (string item in select1) {
                        if ((item.Split(',')[2].ToLower() == "true")) {
                            break;
                        }
                    }
                }
            }
            // The script shows the CommonSaveSuccess resource text and, on OK or on closing the
            // message, sets window.returnValue to true and closes the window.
            string jsString = ("TalertOnServer(\'" 
                        + (ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess") + "\',5);clickok=function(){window.returnValue = true;window.close();};closeTalert=function(){window.returnValue = true;window.close();};"));
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "PrintSetjs", jsString, true);
            // Returns "ok" whether or not voucherName was given.
            return "ok";
        }
    }
}
