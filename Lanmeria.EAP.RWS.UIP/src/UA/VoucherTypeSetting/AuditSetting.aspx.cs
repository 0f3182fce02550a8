/*
 * Exposes workflow option checks and a save action for one business code to page script through
 * AjaxPro. Each AjaxMethod fetches the option-setting service from ServiceFactory and passes on
 * the code with the fixed second argument "0". SaveSetting turns a JSON object into key/value
 * pairs and writes them one at a time. Nothing is kept on the page between calls.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WF.Interface;

namespace Lanmeria.EAP.RWS.UIP.UA.VoucherTypeSetting
{
    /// <summary>
    /// Client script reaches the methods below under the name AuditSetting.
    /// </summary>
    [AjaxNamespace("AuditSetting")]
    public class AuditSetting : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
            
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type with AjaxPro so that the page script can call the AjaxMethod
            // members.
            Utility_RWS.RegisterTypeForAjax(typeof(AuditSetting));      
        }

        [AjaxMethod]
        public bool CanUpdateVoucher(string bizCode)
        {
            // If the factory returns another service type, the as cast gives null and this call
            // throws a NullReferenceException.
            return (ServiceFactory.getService() as IWFOptionSettingService).CanUpdateVoucher(bizCode, "0");

        }

        [AjaxMethod]
        public bool CanUpdateVoucherDelRows(string bizCode)
        {
            return (ServiceFactory.getService() as IWFOptionSettingService).CanUpdateVoucherDelRows(bizCode, "0");
        }

        [AjaxMethod]
        public bool CanUpdateVoucherInsertRows(string bizCode)
        {
            return (ServiceFactory.getService() as IWFOptionSettingService).CanUpdateVoucherInsertRows(bizCode, "0");
        }

        [AjaxMethod]
        public bool CanUpdateVoucherAttachment(string bizCode)
        {
            return (ServiceFactory.getService() as IWFOptionSettingService).CanUpdateVoucherAttachment(bizCode, "0");
        }

        [AjaxMethod]
        public bool SaveSetting(string bizCode, string json)
        {
            IWFOptionSettingService service = ServiceFactory.getService() as IWFOptionSettingService;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Expects a flat JSON object of string values, such as {"a":"1","b":"2"}. The JSON
            // literal null gives a null dictionary, and the loop below then throws.
            dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            foreach (string item in dictionary.Keys)
            {
                // For the example above this makes two calls, with ("a","1") and ("b","2"). A
                // throwing update stops the loop, and the keys written before it stay written.
                service.Updata(bizCode, item, dictionary[item], "0");        
            }

            return true;
        }
    }
}
