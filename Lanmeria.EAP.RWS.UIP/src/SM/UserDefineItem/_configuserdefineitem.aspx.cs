/*
 * Backs a dialog page for configuring a user-defined field on a voucher. Before load it styles and
 * adds the OK and Cancel buttons, and on load it registers the page with AjaxPro so client script
 * can call ConfigUserDef. That method turns a JSON list of key/flag pairs into a dictionary, looks
 * up the voucher and a user-defined item, and passes them to the extend service's Config. It
 * returns "1" on success or the exception message otherwise.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.WebController;

namespace Lanmeria.EAP.RWS.UIP.SM.UserDefineItem
{
    [AjaxNamespace("CommonPage_CardDesigner_ConfigUserDefineItem")]
    public partial class _ConfigUserDefineItem : BasePage
    {
        /// <summary>
        /// Both services are static, so every request shares them; getService takes no argument and
        /// its result is cast to each interface.
        /// </summary>
        public static IUserDefineService userDefService = (IUserDefineService)ServiceFactory.getService();
        public static IUserDefineExtendService userDefItemExtendSvc = (IUserDefineExtendService)ServiceFactory.getService();

        // 按钮列表
        private readonly Button btnSave = new Button { ID = "btnSave", AccessKey = "O",TabIndex = 109, OnClientClick = "return ClientClickOK();" };
        private readonly Button btnCancel = new Button { ID = "btnCancel", AccessKey = "O",TabIndex = 110,
            OnClientClick = "frameElement.modalDialog.modal('hide');" };

        protected override void Page_PreLoad()
        {
            // 保存按钮
            btnSave.Attributes["class"] = "btn_normal big";
            // Button texts and tooltips come from the "Common" global resources.
            btnSave.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(btnSave);
            // 取消按钮
            btnCancel.Attributes["class"] = "btn_normal big";
            btnCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(btnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from registration is caught and dropped, so page load continues.
                Utility_RWS.RegisterTypeForAjax(this.GetType());
            }
            catch (Exception)
            {
            }
        }

        [AjaxMethod]
        public string ConfigUserDef(string fieldName, string voucherName,string dtoName,string type,string jsonStr)
        {
            string resInfo = String.Empty;
            // Add below throws on a duplicate or null key, and that exception escapes the method
            // because it is outside the try.
            List<KeyValue> dict = JsonHelper.DeSerializeList<KeyValue>(jsonStr);
            Dictionary<string,bool> userDict = new System.Collections.Generic.Dictionary<string, bool>();
            foreach (KeyValue kValue in dict)
            {
                userDict.Add(kValue.key, kValue.value);
            }
            VoucherInfo voucher = VoucherHelper.getVoucherInfo(voucherName);
            UserDefineItemInfo itemInfo = null;
            // Field names containing "pub" in any case, e.g. "cPubDef1", are looked up as shared
            // items. A type of "TabInfo" maps to 1 and any other type maps to 2.
            if (fieldName.ToLower().IndexOf("pub") != -1)
            {
                // 根据字段名称 单据名称,DTO名称,标签类型,
                int kqType = (type == "TabInfo") ? 1 : 2;
                itemInfo = userDefService.GetUserDefineItemInfoByName(fieldName, kqType);
            }
            else //专用继续生成信息
            {
                // Other fields get a new item carrying only the field name.
                itemInfo = new UserDefineItemInfo();
                itemInfo.FieldName = fieldName;
            }

            // 调用新方法进行配置
            try
            {
                userDefItemExtendSvc.Config(voucher, dtoName, itemInfo, userDict);
                resInfo = "1";
            }
            catch (Exception e)
            {
                // The client tells success from failure by comparing the result with "1".
                resInfo = e.Message;
            }

            // 返回基础信息
            return resInfo;
        }

        /// <summary>
        /// Shape of each JSON element: a string key and a bool value.
        /// </summary>
        public class KeyValue
        {
            public String key { get; set; }
            public bool value { get; set; }
        }

    }
}
