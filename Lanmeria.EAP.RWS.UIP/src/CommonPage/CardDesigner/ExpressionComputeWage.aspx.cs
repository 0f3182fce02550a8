/*
 * Serves the wage variant of the expression editor page. It reads the current item name, voucher,
 * DTO, field, type and expressions from the query string, shows the item name in a title span, and
 * hands cctExp, ctExp and formula to client script. Page_PreLoad adds the span, Page_Load fills
 * it, and Page_LoadComplete substitutes resource text before calling the base handler. Unlike the
 * report page, it builds no field list and takes ctExp as received, without Base64 decoding.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.SystemVo;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFWeb.UI;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    [global::AjaxPro.AjaxNamespace("ExpressionComputeWage")]
    public class ExpressionComputeWage : BasePage
    {
        /// <summary>
        /// The span gets the Titlespan CSS class before it is added to the page.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.ColNameComment.Attributes["class"] = "Titlespan";
            this.AddControls(new Control[]
            {
                this.ColNameComment
            });
        }

        /// <summary>
        /// Same placeholder substitution as the report page, with the save caption in place of OK
        /// and no date-function placeholder.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "Resources.Voucher.Voucher8051",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8051")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8052\")",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8052")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8053\")",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8053")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8054\")",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8054")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonSave\")",
                    Text = base.GetGlobalResourceObject("Common", "CommonSave")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")",
                    Text = base.GetGlobalResourceObject("Common", "CommonCancel_Tip")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")",
                    Text = base.GetGlobalResourceObject("Common", "CommonCancel")
                }
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the type with AjaxPro and marks the response as already expired so it is
            // not cached.
            global::AjaxPro.Utility_RWS.RegisterTypeForAjax(base.GetType());
            base.Response.Expires = -1;
            HttpGetter.GetString("DataType");
            FilterInfo.FilterParameter(HttpGetter.GetString("DataName"));
            this.strExceptTitles = HttpGetter.GetString("ExceptTitles");
            this.ctExp = HttpGetter.GetString("ctExp");
            this.cctExp = HttpGetter.GetString("cctExp");
            // The span shows the item name followed by a full-width colon; for example, Base pay
            // becomes Base pay：.
            this.CurItemName = HttpGetter.GetString("CurItemName");
            this.ColNameComment.InnerText = this.CurItemName + "：";
            this.strVoucherName = HttpGetter.GetString("VoucherName");
            FilterInfo.FilterParameter(this.strVoucherName);
            this.strDTOName = HttpGetter.GetString("DTOName");
            FilterInfo.FilterParameter(this.strDTOName);
            this.strFieldName = HttpGetter.GetString("fieldName");
            FilterInfo.FilterParameter(this.strFieldName);
            this.strType = HttpGetter.GetString("Type");
            this.strFormula = HttpGetter.GetString("formula");
            this.RegisterScript();
        }

        /// <summary>
        /// Writes cctExp, ctExp and strFormula into one script block as escaped single-quoted
        /// JavaScript strings. The block is skipped when one keyed cctExp is already reported as
        /// registered.
        /// </summary>
        private void RegisterScript()
        {
            string text = "<script language='javascript'> ";
            text = text + "var cctExp='" + global::System.Web.HttpUtility.JavaScriptStringEncode(this.cctExp) + "';";
            text = text + "var ctExp='" + global::System.Web.HttpUtility.JavaScriptStringEncode(this.ctExp) + "';";
            text = text + "var strFormula='" + global::System.Web.HttpUtility.JavaScriptStringEncode(this.strFormula) + "';";
            text += "</script>";
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("cctExp"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(base.GetType(), "cctExp", text);
            }
        }

        /// <summary>
        /// Title span whose text Page_Load sets from CurItemName.
        /// </summary>
        private readonly HtmlGenericControl ColNameComment = new HtmlGenericControl("span")
        {
            ID = "ColNameComment"
        };

        /// <summary>
        /// These defaults are replaced in Page_Load by the VoucherName, DTOName and Type query
        /// values.
        /// </summary>
        public string strVoucherName = "SaleOrder";

        public string strDTOName = "SaleOrderDTO";

        public string strType = "false";

        public string ctExp = string.Empty;

        public string cctExp = string.Empty;

        public string strFieldName = string.Empty;

        public string strDateFunction = "disabled='disabled'";

        public string strFormula = string.Empty;

        public string strExceptTitles = string.Empty;

        /// <summary>
        /// Current item name from the query string, shown in ColNameComment.
        /// </summary>
        public string CurItemName = string.Empty;

        private VoucherInfo voucherInfo;

        private DTOInfo dtoInfo;

        /// <summary>
        /// Fetched once at class initialization and shared by all page instances.
        /// </summary>
        public static IVoucherService vouService = ServiceFactory.getService<IVoucherService>();
    }
}
