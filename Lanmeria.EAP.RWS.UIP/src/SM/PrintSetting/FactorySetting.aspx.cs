/*
 * Shows and saves the print font settings for vouchers and reports. The page holds two pairs of
 * drop-downs, each pairing a font-size list with a font-name list. On the first, non-postback
 * load, ddlBind fills both size lists from the "FontSize" enum. It fills each name list from the
 * enum whose name is held in the matching account option, then preselects entries from the stored
 * "size;name" value. Click is exposed through AjaxPro, so browser script can call it. It rebuilds
 * both "size;name" strings, saves them in one Update call and returns a script that shows a
 * success or failure alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SM.AccountInfo.DTO;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Button = Lanmeria.EAP.TSystem.Web.UI.WebControls.Button;
using DropDownList = Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.SM.Login.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.PrintSetting
{
    /// <summary>
    ///用于打印设置页面
    /// </summary>
    [AjaxPro.AjaxNamespace("SM_FactorySetting")]
    public class FactorySetting : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        #region 取得服务

        /// <summary>
        /// Static fields, so every instance of the page shares one enum service and one
        /// account-option service, obtained when the class is first used.
        /// </summary>
        public static IEnumService myEnumService = ServiceFactory.getService<IEnumService>();
        public static IAccountOptionService aoService = ServiceFactory.getService<IAccountOptionService>();

        #endregion

        #region 聚合控件声明区
        //凭证
        readonly DropDownList ddl_IF = new DropDownList()
        {
            Width = new Unit("120px"),
            ID = "ddl_IF"
        };

        readonly DropDownList ddl_IF_VALUE = new DropDownList()
        {
            ID = "ddl_IF_VALUE"
        };
        //报表
        readonly DropDownList ddl_RF = new DropDownList()
        {
            Width = new Unit("120px"),
            ID = "ddl_RF"
        };

        readonly DropDownList ddl_RF_VALUE = new DropDownList()
        {
            ID = "ddl_RF_VALUE"
        };

        readonly Button btn_Submit = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btn_Submit",
            Text = "确定"
        };

        protected override void Page_PreLoad()
        {

            this.AddControls(this.ddl_IF);
            this.AddControls(this.ddl_IF_VALUE);
            this.AddControls(this.ddl_RF);
            this.AddControls(this.ddl_RF_VALUE);

            this.AddControls(this.btn_Submit);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, including postbacks, so client script can always reach
            // the AjaxMethod Click through the "SM_FactorySetting" namespace.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(FactorySetting));
            //只有第一次打开此页面后，ddl中创建output
            if (!IsPostBack)
            {
                ddlBind();
            }
        }

        /// <summary>
        /// Fills the four drop-downs and sets their selections from the stored options. One
        /// ListItem list is reused for each group of items, and each control is bound before the
        /// list is cleared and refilled.
        /// </summary>
        private void ddlBind()
        {
            //公共的DropdownList
            List<ListItem> ddllist = new List<ListItem>();

            //字体大小枚举
            EnumObj enumFontSize = myEnumService.getEnumByName("FontSize");
            // Each enum item becomes a ListItem with Name as its text and Id as its value, so a
            // stored font size must equal an item Id to be selected.
            EnumItem[] fonSizes = myEnumService.getEnumValues(enumFontSize.Id);

            foreach (EnumItem fonSize in fonSizes)
            {
                ddllist.Add(new ListItem(fonSize.Name, fonSize.Id));
            }
            ddl_IF_VALUE.DataSource = ddllist;
            ddl_IF_VALUE.Items.AddRange(ddllist.ToArray());
            ddl_IF_VALUE.DataTextField = "text";
            ddl_IF_VALUE.DataValueField = "value";
            ddl_IF_VALUE.DataBind();

            ddl_RF_VALUE.DataSource = ddllist;
            ddl_RF_VALUE.Items.AddRange(ddllist.ToArray());
            ddl_RF_VALUE.DataTextField = "text";
            ddl_RF_VALUE.DataValueField = "value";
            ddl_RF_VALUE.DataBind();


            AccInformationDTO acc_if = aoService.GetAccountInfo("UA", "VoucherPrintFactoryValue");
            AccInformationDTO accrf = aoService.GetAccountInfo("UA", "ReportPrintFactoryValue");

            EnumObj enumIfName = myEnumService.getEnumByName(acc_if.Name);


            EnumItem[] vodonamelist = myEnumService.getEnumValues(enumIfName.Id);

            // The stored option value has the form "size;name", so index 0 is the font size and
            // index 1 is the font name. A ';' is appended, so an empty value, or one without a
            // ';', gives empty parts.
            string vouFontName = (acc_if.Value + ";").Split(new char[] { ';' })[1];
            // Example: a Value of "10;Arial" becomes "10;Arial;" and splits to ["10","Arial",""],
            // giving size "10" and name "Arial".
            string vouFontSize = (acc_if.Value + ";").Split(new char[] { ';' })[0];
            string rptFontName = (accrf.Value + ";").Split(new char[] { ';' })[1];
            string rptFontSize = (accrf.Value + ";").Split(new char[] { ';' })[0];

            EnumObj enumRfName = myEnumService.getEnumByName(accrf.Name);
            EnumItem[] repnamelist = myEnumService.getEnumValues(enumRfName.Id);

            // The match ignores case. If no size item matches, the size drop-down keeps its
            // default selection.
            var ddlsizeIfvalue = ddllist.Find(d => string.Equals(vouFontSize, d.Value, StringComparison.OrdinalIgnoreCase));
            if (ddlsizeIfvalue != null)
            {
                ddl_IF_VALUE.SelectedValue = ddlsizeIfvalue.Value;
            }
            var ddlsizeRfvalue = ddllist.Find(d => string.Equals(rptFontSize, d.Value, StringComparison.OrdinalIgnoreCase));
            if (ddlsizeRfvalue != null)
            {
                ddl_RF_VALUE.SelectedValue = ddlsizeRfvalue.Value;
            }

            //清空
            ddllist.Clear();
            //循环将枚举的所有属性ADD到公共的DropdownList中
            foreach (var vo in vodonamelist)
            {
                ddllist.Add(new ListItem(vo.Name, vo.Id));
            }

            //将公共的DropdownList绑定到真正要使用的Dropdown中
            ddl_IF.DataSource = ddllist;
            ddl_IF.Items.AddRange(ddllist.ToArray());
            ddl_IF.DataTextField = "text";
            ddl_IF.DataValueField = "value";
            ddl_IF.DataBind();

            //如果账套中存储了值
            if (!string.IsNullOrWhiteSpace(acc_if.Value))
            {
                // Because ';' is appended first, the array always has at least two entries, so
                // index 1 exists even when the stored value has no separator.
                string[] acc_value = (acc_if.Value + ";").Split(new char[] { ';' });
                //将账套中存储的Value值move to DropdownList的SelectedValue 和 Text值
                ddl_IF.SelectedValue = acc_value[1];
                ddl_IF.Text = acc_value[1];
                //遍历公共的DropdownList，获取对应的属性
                var sxx = ddllist.Find(data => string.Equals(acc_value[1], data.Value,
                  StringComparison.OrdinalIgnoreCase));
                // On a case-insensitive match, the selected item takes the list item's own text
                // and value. The stored name's casing then no longer shows.
                if (sxx != null)
                {
                    ddl_IF.SelectedItem.Text = sxx?.Text;
                    ddl_IF.SelectedItem.Value = sxx?.Value;
                }

                //字号
                if (acc_value.Length > 1)
                {
                    ddl_IF_VALUE.SelectedValue = acc_value[0];
                    ddl_IF_VALUE.Text = acc_value[0];
                }
            }

            //清空
            ddllist.Clear();
            // Same steps as for the voucher list, using the report option and its own enum of
            // names.
            foreach (var ke in repnamelist)
            {
                ddllist.Add(new ListItem(ke.Name, ke.Id));
            }
            //将公共的DropdownList绑定到真正要使用的Dropdown中
            ddl_RF.DataSource = ddllist;
            ddl_RF.DataTextField = "text";
            ddl_RF.DataValueField = "value";
            ddl_RF.Items.AddRange(ddllist.ToArray());
            ddl_RF.DataBind();
            //如果账套中存储了值
            if (!string.IsNullOrWhiteSpace(accrf.Value))
            {
                //取得账套中存储的文字
                string[] acc_value = (accrf.Value + ";").Split(new char[] { ';' });
                //将账套中存储的Value值move to DropdownList的SelectedValue 和 Text值
                ddl_RF.SelectedValue = acc_value[1];
                ddl_RF.Text = acc_value[1];
                //遍历公共的DropdownList，获取对应的属性
                var swswsw = ddllist.Find(data => string.Equals(acc_value[1], data.Value,
                    StringComparison.OrdinalIgnoreCase));
                if (swswsw != null)
                {
                    ddl_RF.SelectedItem.Text = swswsw?.Text;
                    ddl_RF.SelectedItem.Value = swswsw?.Value;
                }
                //字号
                if (acc_value.Length > 1)
                {
                    ddl_RF_VALUE.SelectedValue = acc_value[0];
                    ddl_RF_VALUE.Text = acc_value[0];
                }
            }
        }


        private void InitBindData()
        {
            var user = TPContext.Current.User;
        }

        /// <summary>
        /// 输出前台用户的选择结果
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod()]
        public String Click(String vouFontName, String vouFontSize, String rptFontName, String rptFontSize)
        {
            List<AccInformationDTO> updateList = new List<AccInformationDTO>();
            String Script = String.Empty;
            try
            {
                //报表
                AccInformationDTO rf_info = aoService.GetAccountInfo("UA", "ReportPrintFactoryValue");
                rf_info.Value = string.Concat(rptFontSize, ";", rptFontName);
                updateList.Add(rf_info);
                //凭证
                AccInformationDTO if_info = aoService.GetAccountInfo("UA", "voucherPrintFactoryValue");
                if_info.Value = (vouFontSize + ";" + vouFontName);
                updateList.Add(if_info);
                //更新操作
                if (aoService.Update(updateList))
                {
                    // The success script shows the saved message for 5 and also defines the
                    // clickok and closeTalert handlers, which exit or close the window.
                    Script += "TalertOnServer('" + ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess") +
                              "',5);" +
                              "clickok=function(){exit();};" +
                              "closeTalert=function(){window.close()}";
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Prompt", Script, true);
                }
                else
                {
                    //保存失败
                    Script += "TalertOnServer('" + ResourceHelper.GetResourceValue("Common", "CommonSaveFail") +
                              "',5);";
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Prompt", Script, true);
                }
            }
            catch (Exception)
            {
                Script += "TalertOnServer('" + ResourceHelper.GetResourceValue("Common", "CommonSaveFail") +
                          "',5);";
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Prompt", Script, true);
            }
            return Script;
        }
    }
}
