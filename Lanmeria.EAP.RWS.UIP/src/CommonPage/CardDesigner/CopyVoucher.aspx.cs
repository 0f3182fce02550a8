/*
 * Serves a page for copying a voucher template under a new title. At load, the dropdown is filled
 * with the vouchers the design service returns for the copy-allowed filter, and the entry named by
 * the voucherName request value is preselected. The two Ajax methods let page script check whether
 * a title is taken and copy the chosen voucher, identified by its Name, under the new title.
 */
using AjaxPro;
using System;
using System.Data;
using System.Web;
using BAP.Web.UI.Utility;
using System.Collections.Generic;

using Ufida.T.BAP.Web.UI;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.WebController;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    using Aop = Ufida.T.EAP.Aop;
    [AjaxNamespace("CommonPage_CardDesigner_CopyVoucher")]
    public class CopyVoucher : BasePage
    {
        /// <summary>
        /// Each item shows a voucher's Title and carries its Name as the value, which is what
        /// CopyAction later receives as selectedValue.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.DropDownList refVoucher = new TSystem.Web.UI.WebControls.DropDownList { ID = "refVoucher" };
        private readonly TSystem.Web.UI.WebControls.Label LabTitle = new TSystem.Web.UI.WebControls.Label { ID = "LabTitle", Text = "模版名称" };
        private readonly TSystem.Web.UI.WebControls.Label Label1 = new TSystem.Web.UI.WebControls.Label { ID = "Label1", Text = "模版参照" };

        protected override void Page_PreLoad()
        {
            this.refVoucher.AddStyle("width: 155px");
            // The controls are registered in PreLoad so they exist before Page_Load adds items to
            // refVoucher and selects one.
            this.AddControls(new TSystem.Web.UI.Control[] { this.refVoucher });
            this.AddControls(new TSystem.Web.UI.Control[] { this.LabTitle });
            this.AddControls(new TSystem.Web.UI.Control[] { this.Label1 });
        }

        #region

        /// <summary>
        /// The services are resolved with `as` when the page instance is created, so a factory
        /// result of another type leaves the field null and the first call on it throws a
        /// NullReferenceException.
        /// </summary>
        IVoucherDesignService vds = Aop.ServiceFactory.getService() as IVoucherDesignService;
        IVoucherService vs = Aop.ServiceFactory.getService() as IVoucherService;
        #endregion

        protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            // Supplies the two tip elements with localized messages for an empty title and for a
            // duplicate title.
            context.AddResults(new Base.Results.ReplaceTextResult
            {
                Id = "tipImage1_title",//替换元素标识
                Text = this.GetGlobalResourceObject("Voucher", "Voucher_VoucherSetting_VoucherTitleIsNullErr")//替换的文本
            });
            context.AddResults(new Base.Results.ReplaceTextResult
            {
                Id = "tipImage2_title",//替换元素标识
                Text = this.GetGlobalResourceObject("Voucher", "Voucher_VoucherSetting_VoucherTitleIsExistErr")//替换的文本
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(GetType()); 

            string strVoucherName = HttpGetter.GetString("voucherName");

            // The filter string is passed to the service unchanged and restricts the list to
            // vouchers with IsAllowCopy = 1.
            IList<VoucherInfo> listVoucher = vds.getAllVoucherTree(-1," A.IsAllowCopy = 1");
            foreach (VoucherInfo item in listVoucher)
            {
                this.refVoucher.Items.Add(new TSystem.Web.UI.WebControls.ListItem(item.Title, item.Name));
            }

            // FindByValue returns null when no item has that Name, for example when voucherName is
            // absent, and then no item is explicitly selected.
            TSystem.Web.UI.WebControls.ListItem selectedItem = this.refVoucher.Items.FindByValue(strVoucherName);
            if (selectedItem != null)
            {
                selectedItem.Selected = true;
            }
        }

        [AjaxMethod]
        public Boolean CopyAction(string selectedValue,string newTitleName)
        {
            Boolean cr = false;

            // selectedValue is a voucher Name taken from a refVoucher item value.
            VoucherInfo info = vs.getVoucherInfo(selectedValue);
            cr=vs.CopyVoucherInfoToNewVoucher(info,newTitleName);

            // The refresh runs whatever the copy returned, before the result is sent back to
            // script.
            VoucherHelper.Refresh();
            return cr;
        }
        /// <summary>
        /// 检查当前输入单据标题是否已经存在。
        /// </summary>
        /// <param name="voucherTitle">单据标题</param>
        /// <returns>若单据标题已经存在则返回真，否则返回假</returns>
        [AjaxMethod]
        public Boolean IsVoucherTitleExist(string voucherTitle)
        {
            return vs.IsVoucherTitleExist(voucherTitle);
        }
    }
}
