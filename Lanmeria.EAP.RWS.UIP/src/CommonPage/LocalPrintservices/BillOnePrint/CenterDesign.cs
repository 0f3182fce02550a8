/*
 * Backs the print template design page. On load it registers AjaxPro client proxies for both this
 * class and AjaxPrintHelp, so page script can call methods of either. GetDsName, GetTemplateTs and
 * GetOrgId forward to one IPrintService resolved when the page object is created, while
 * ClearAsserBadTemplate edits application-wide state.
 */
namespace Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices.BillOnePrint {
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.TSystem.Web;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Smart.Web.UI.WebControls.SmartGrid;
    using System;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.UIP;
    using Ufida.T.EAP.Voucher;
    using Ufida.T.EAP.Voucher.WebControls;
    using Ufida.T.EAP.Voucher.Xml;
    using Ufida.T.SM.CommonInterface;
    using Ufida.T.Print;
    using Ufida.T.EAP.Print.Interface;
    
    
    [AjaxPro.AjaxNamespaceAttribute("CommonPage_printservices_CenterDesign")]
    public class CenterDesign: PageAspx {
        
        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        
        protected override void Page_PreLoad() {
        }
        
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context) {
            base.Page_LoadComplete(context);
        }
        
        protected void Page_Load(object sender, System.EventArgs e) {
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(CenterDesign));
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(AjaxPrintHelp));
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public void ClearAsserBadTemplate(string printTemplateName) {
            // Application["badTemplates"] is shared by all users and holds names separated by
            // commas, with a comma at each end; a missing entry counts as empty.
            string str = ((System.Web.HttpContext.Current.Application["badTemplates"] == null) ? string.Empty : (System.Web.HttpContext.Current.Application["badTemplates"].ToString() + string.Empty));
            if (((str == string.Empty) 
                        || (str == ","))) {
                return;
            }
            // Removing "A" from ",A,B," leaves ",B,". A name that is not in the list leaves the
            // text unchanged, but it is still written back.
            str = str.Replace(("," + (printTemplateName + ",")), ",");
            System.Web.HttpContext.Current.Application["badTemplates"] = str;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetDsName() {
            return this.printService.GetDsName();
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetTemplateTs(string templateid) {
            return this.printService.GetTemplateTs(templateid);
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetOrgId() {
            return this.printService.GetOrgId();
        }
    }
}
