/*
 * Hosts the print designer page: on load it registers itself and AjaxPrintHelp for script calls.
 * It also offers a few pass-through calls to a print service held per instance, and can remove a
 * name from an application-wide bad-template list.
 */
using System;
using System.Web;
using Ufida.T.EAP.Print.Interface;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint
{
    [AjaxPro.AjaxNamespace("CommonPage_printservices_CenterDesign")]
    public class CenterDesign : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        IPrintService printService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IPrintService;

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(CenterDesign));
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(AjaxPrintHelp));
        }

        /// <summary>
        /// 从应用程序级的损坏模板列表中移除指定模板
        /// </summary>
        /// <param name="printTemplateName">模板名称</param>
        [AjaxPro.AjaxMethod]
        public void ClearAsserBadTemplate(string printTemplateName)
        {
            // The list is a comma-delimited string such as ",A,B,"; appending string.Empty turns a
            // missing entry into "".
            string badTemplates = HttpContext.Current.Application["badTemplates"] + string.Empty;
            if (badTemplates == string.Empty || badTemplates == ",")
            {
                return;
            }
            // Only a name wrapped in commas on both sides is removed, so ",A,B," minus "A" becomes
            // ",B,".
            badTemplates = badTemplates.Replace("," + printTemplateName + ",", ",");
            // Application state is shared by every session, so the change is seen by all users.
            HttpContext.Current.Application["badTemplates"] = badTemplates;
        }

        [AjaxPro.AjaxMethod]
        public string GetDsName()
        {
            return printService.GetDsName();
        }

        [AjaxPro.AjaxMethod]
        public string GetTemplateTs(string templateid)
        {
            return printService.GetTemplateTs(templateid);
        }

        [AjaxPro.AjaxMethod]
        public string GetOrgId()
        {
            return printService.GetOrgId();
        }
    }
}
