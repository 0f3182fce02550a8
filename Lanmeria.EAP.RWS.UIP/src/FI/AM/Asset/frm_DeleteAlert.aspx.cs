/*
 * Shows the messages the asset common service returns for a set of vouchers, one per row in a
 * fixed-height table. The voucher ids, codes, type and unaudit flag come from the query string and
 * are passed to GetVoucherInfoAfterVoucher. The table is padded with blank rows to at least eight,
 * so a short list still fills the dialog. The page title comes from the AM resource AM_UA_00009
 * when that resource exists.
 */
using System;
using System.Collections;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using System.Web;
using System.Collections.Specialized;
using System.Collections.Generic;
using Ufida.T.EAP.MessageConst;
using Ufida.T.BAP.Base;
using Ufida.T.SM.Interface;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.Login.Interface;
using Ufida.T.AM.Req.Common.Req;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.AM.BaseData.DTOIntf;

namespace Lanmeria.EAP.RWS.UIP.FI.AM.Asset
{
    public class frm_DeleteAlert : PageAspx
    {
        private readonly Table tabMsg = new Table() { ID = "tabMsg" };

        protected override void Page_PreLoad()
        {
            tabMsg.Font.Size = new FontUnit("12px");
            this.AddControls(tabMsg);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitCulture();
            GetAndDisplayHandleVoucher();
        }

        protected void GetAndDisplayHandleVoucher()
        {
            Ufida.T.AM.Interface.Common.IAMCommonService service = ServiceFactory.getService() as Ufida.T.AM.Interface.Common.IAMCommonService;
            // IDs and Codes are split on commas and passed as separate arrays; a missing key makes
            // Split throw.
            string[] idArrays = this.QueryString["IDs"].Split(',');
            string[] codeArrays = this.QueryString["Codes"].Split(',');
            string voucherType = this.QueryString["VoucherType"];
            string isUnAudit = this.QueryString["IsUnAudit"];
            // Only IsUnAudit=1 passes true; any other value, or no value, passes false.
            IList errorList = service.GetVoucherInfoAfterVoucher(idArrays, codeArrays, voucherType, isUnAudit == "1" ? true : false);


            TableRow tbRow = new TableRow();
            TableCell tbCell = new TableCell();
            int i = 0;
            // Rows = max(message count, 8): 3 messages give 8 rows with 5 blank, and 12 messages
            // give 12 rows.
            int height = errorList.Count;
            if (height < 8) {
                height = 8;
            }
            for (i = 0; i < height; i++)
            {
                tbRow = new TableRow();
                tbRow.Height = 18;
                tbCell = new TableCell();
                if (i < errorList.Count)
                {
                    tbCell.Text = errorList[i].ToString();
                }
                else
                {
                    // A single space keeps the padding cell from being empty.
                    tbCell.Text = " ";
                }
                tbRow.Cells.Add(tbCell);
                this.tabMsg.Rows.Add(tbRow);
            }
        }

        protected void InitCulture()
        {
            // The title is left unchanged when the resource lookup returns null.
            object title = this.GetGlobalResourceObject("AM", "AM_UA_00009");
            if (title != null)
            {
                this.Title = title.ToString();
            }
        }

        /// <summary>
        /// Reads the query string of the current request through HttpContext.
        /// </summary>
        protected NameValueCollection QueryString
        {
            get { return HttpContext.Current.Request.QueryString; }
        }
    }
}
