/*
 * Shows a dialog where a user chooses which print templates of a voucher are selected. The left
 * list holds all of the voucher's templates and the right list the ones already selected for the
 * current user. Page_Load reads VoucherName and isnewprint from the query, fills the
 * DoubleSelectList, and writes both values to script. ButtOk_Click gets the two lists back as
 * '|'-separated item strings and sets IsSelect on each template according to the side its ID is
 * on. It saves every template through Update and registers a script that shows a save message and
 * closes the window.
 */
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices
{
    [AjaxPro.AjaxNamespace("TemplateSelect")]
    public class TemplateSelect : Ufida.T.EAP.UIP.Base.BasePage
    {
        Ufida.T.EAP.Print.Interface.IPrintService printService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Print.Interface.IPrintService;
        private readonly DoubleSelectList DoubleSelectList1 = new DoubleSelectList { ID = "DoubleSelectList1" };
        private readonly Button ButtOk = new Button { ID = "ButtOk", Text = "确定", OnClientClick = "return validate();" };
        protected override void Page_PreLoad()
        {
            AddControls(this.DoubleSelectList1);
            AddControls(this.ButtOk);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(TemplateSelect));
            // Expires -1 marks the response as already expired, so the browser fetches it fresh.
            Response.Expires = -1;
            if (!Page.IsPostBack)
            {
                //选择单据
                string voucherName = Request.QueryString["VoucherName"];

                //是否新打印机构模版
                string isNewPrint = Request.QueryString["isnewprint"];

                if (voucherName + string.Empty != string.Empty)
                {
                    LoadItems(voucherName, isNewPrint);
                }

                // JavaScriptStringEncode escapes both values for a single-quoted script string; a
                // missing query value becomes an empty string.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PrintPage", "var voucherName = '" + System.Web.HttpUtility.JavaScriptStringEncode(voucherName) + "';var isnew = '" + System.Web.HttpUtility.JavaScriptStringEncode(isNewPrint) + "';");
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        private void LoadItems(string voucherName, string isNewPrint)
        {
            DoubleSelectList1.LeftTitle = "未选择模版";
            DoubleSelectList1.RightTitle = "已选择模版";
            //未选
            IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> allTems = null;
            // Without the isnewprint query parameter all templates are listed; with any value,
            // even empty, only those with isnewprint=1.
            if (isNewPrint == null)
            {
                allTems = printService.GetTemplateList(voucherName);
            }
            else
                allTems = printService.GetTemplateList(voucherName, " and isnewprint=1");
            ListItem newItem = null;
            foreach (Ufida.T.EAP.Print.DTO.PrintTemplateDTO pt in allTems)
            {
                newItem = new ListItem();
                newItem.Text = pt.Title;
                // 打印模板组包膜里有很多信息的，分别用,隔开，用ListItem.PartCount统计,，某些信息不知道饱含
                // 为了方便该js控件使用者可以扩充数据，不直接使用和模版相关的实体记录
                pt.IsDefault = false;
                // Item values take the form "ID,IsDefault,IsBackup,TemplateType", for example
                // "12,False,True,1". IsDefault is forced false just before, so the second field is
                // always "False".
                newItem.Value = pt.ID + ","
                    + pt.IsDefault + ","
                    + pt.IsBackup + ","
                    + pt.TemplateType;//是否有默认模版
                DoubleSelectList1.Items.Add(newItem);
            }

            ListItemCollection selItems = new ListItemCollection();
            Ufida.T.EAP.DataStruct.Context.UserInfo user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;

            //已选
            //绑定已选模版时尽量把是否有默认模版放入实体
            if (isNewPrint == null)
                allTems = printService.GetSelectTemplateList(voucherName, "and isnewprint <>1", user.UserID, string.Empty);
            else
                allTems = printService.GetSelectTemplateList(voucherName, " and isnewprint=1", user.UserID, string.Empty);
            foreach (Ufida.T.EAP.Print.DTO.PrintTemplateDTO pt in allTems)
            {
                newItem = new ListItem();
                newItem.Text = pt.Title;

                pt.IsDefault = false;

                newItem.Value = pt.ID + ","
                    + pt.IsDefault + ","
                    + pt.IsBackup + ","
                    + pt.TemplateType;
                selItems.Add(newItem);
            }
            //多选控件的已选赋值方法
            DoubleSelectList1.SetSelectItems(selItems);
        }

        /// <summary>
        /// 点击确定
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="isnew"></param>
        /// <param name="leftItems"></param>
        /// <param name="rightItems"></param>
        [AjaxPro.AjaxMethod]
        public String ButtOk_Click(string voucherName, string isnew, String leftItems, String rightItems)
        {
            // An empty voucher name skips all database updates, but the success script is still
            // registered and "ok" returned.
            if (voucherName + string.Empty != string.Empty)
            {
                //在数据库中先将对应内容还原
                IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> allTems = null;
                if (isnew == null)
                {
                    allTems = printService.GetTemplateList(voucherName);
                }
                else
                    allTems = printService.GetTemplateList(voucherName, " and isnewprint=1");
                string[] rightItems_array = rightItems.Split('|');
                string[] leftItems_array = leftItems.Split('|');

                // Each template is reset to unselected, then matched by comparing its ID with the
                // first comma field of each item. A match on the right selects it; a match on the
                // left clears both selection and default, so the left side wins if an ID appears
                // on both. Every template is passed to Update, matched or not.
                for (int i = 0; i < allTems.Count; i++)
                {
                    allTems[i].IsSelect = false;
                    foreach (string lret in rightItems_array)
                    {
                        if (Equals(allTems[i].ID, lret.Split(',')[0].ToString()))
                        {
                            allTems[i].IsSelect = true;
                            allTems[i].Status = Ufida.T.EAP.Domains.DTOStatus.Modified;
                        }
                    }
                    foreach (string left in leftItems_array)
                    {
                        if (Equals(allTems[i].ID, left.Split(',')[0].ToString()))
                        {
                            allTems[i].IsSelect = false;
                            allTems[i].Status = Ufida.T.EAP.Domains.DTOStatus.Modified;
                            allTems[i].IsDefault = false;
                        }
                    }
                    printService.Update(allTems[i]);
                }
            }
            //默认
            //添加完后操作选择的模版，如果只有一个模版，默认该模版，如果有多个模版，且不填写默认模版则 默认选中模版 是否可以认为是必填模版
            ListItem li = null;
            bool bref = true;
            Ufida.T.EAP.DataStruct.Context.UserInfo user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            //已选择控件里面的单据模板
            string[] rightItems1 = rightItems.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            //未选择控件里面的单据模板
            string[] leftItems1 = leftItems.Split('|');
            //已经被选中
            foreach (string item1 in rightItems1)
            {
                //如为默认项
                if (item1.Split(',')[1].ToLower() == "true" && bref)
                {
                    li = new ListItem();
                    li.Value = item1.Split(',')[0] + "," + item1.Split(',')[1] + "," + item1.Split(',')[2];
                    li.Text = item1.Split(',')[4];
                    bref = false;

                }
            }
            // When no selected item is marked default, bl stays true only if no selected item has
            // "false" in its third field.
            if (bref)
            {
                bool bl = true;
                foreach (string item in rightItems1)
                {
                    if (item.Split(',')[2].ToLower() == "false" && bl)
                    {
                        bl = false;
                    }
                }
                if (bl)
                {
                    foreach (string item in rightItems1)
                    {
                        if (item.Split(',')[2].ToLower() == "true")
                        {
                            break;
                        }
                    }
                }
            }

            // Both the OK button and closing the alert set window.returnValue to true and close
            // the window.
            string strScriptJs = "TalertOnServer('" + ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess") + "',5);clickok=function(){window.returnValue = true;window.close();};closeTalert=function(){window.returnValue = true;window.close();};";
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "PrintSetjs",
                strScriptJs, true);
            // "ok" is returned on every path that completes.
            return "ok";
        }
    }
}
