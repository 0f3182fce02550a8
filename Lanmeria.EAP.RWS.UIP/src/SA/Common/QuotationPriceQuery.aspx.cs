/*
 * Builds a quotation price query dialog page: the constructor creates a fixed-height grid and OK
 * and Cancel buttons, Page_PreLoad adds them to the page, and Page_LoadComplete queues text
 * replacements before running the base implementation. The buttons are wired to client-side script
 * functions. Static helpers ask a service for a user's field authorization type and test whether
 * that type permits editing.
 */
namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Smart.Web.UI.WebControls;
    using Ufida.T.Attachment.DTO;
    using Ufida.T.BAP.Base.BD.Params;
    using Ufida.T.BAP.Base.BD.Params.DTO;
    using Ufida.T.BAP.Base.Supports;
    using Ufida.T.BAP.Base.UIP.Buss;
    using Ufida.T.DI.ScriptPub;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.BAP.Base.UIP.Attachment;
    using Ufida.T.EAP.Data;
    using Ufida.T.EAP.Json;
    using Ufida.T.EAP.Privilege.DTO;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.UIP.Base;
    using Ufida.T.EAP.UIP.Control;
    using Ufida.T.EAP.UIP.Scripting;
    using Ufida.T.EAP.VoucherExt.DTO;
    using Ufida.T.EAP.VoucherExt.Interface;
    using Ufida.T.EAP.VoucherExt.UDPLocal;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.EAP.WebControls.Grid;
    using Ufida.T.FI.FA.UIP;
    using Ufida.T.FI.GL.UIP;
    using Ufida.T.IWF.BillWFEI;
    using Ufida.T.IWF.FlowNodeEI;
    using Ufida.T.IWF.Interface;
    using Ufida.T.SA.BalanceEntities;
    using Ufida.T.SA.CommDTO;
    using Ufida.T.SA.DTO;
    using Ufida.T.SA.Enums;
    using Ufida.T.SA.Interface;
    using Ufida.T.SA.UIP;
    using Ufida.T.SA.UIP.LimitSale;
    using Ufida.T.SCM.DTO;
    using Ufida.T.SCM.DTO.Enums;
    using Ufida.T.SCM.Interface;
    using Ufida.T.SCM.SCMUIPBase;
    using Ufida.T.ST.DTO.Enums;
    using Ufida.T.ST.Interface;
    using Ufida.T.ST.UIP;
    using Ufida.T.UI.UIP.P;
    using Ufida.T.UI.UIP.P.BillPrint;
    using Ufida.T.UI.UIP.P.Qry;
    using Ufida.T.UI.UIP.P.TopCloseBtn;
    using Ufida.T.UI.UIP.P.Tree;

    [AjaxNamespace("SAHelper")]
    public class QuotationPriceQuery : PageAspx
    {
        /// <summary>
        /// Readonly, so it is assigned only in the constructor, which must run before Page_PreLoad
        /// adds it to the page.
        /// </summary>
        readonly Ufida.T.EAP.WebControls.Grid.TongGrid GridDoc1;
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Cancel;
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button OK;
        public string currSkin = "Ufida";
        public string helpImgUrl = "";
        /// <summary>
        /// Resolved once per page instance when the page is constructed; the as cast yields null if
        /// the factory returns an object of another type.
        /// </summary>
        ISaleQuotationService saleQuotationService = ServiceFactory.getService() as ISaleQuotationService;
        #region 预加载
        /// <summary>
        /// The three controls built in the constructor are attached here, before load, so the page
        /// holds them for the later stages.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(this.GridDoc1);
            this.AddControls(this.Cancel);
            this.AddControls(this.OK);
        }
        #endregion
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each result pairs an Id with replacement Text; here the Id is the literal text of
            // the resource call and the Text is its resolved value from the SA resource set.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "GetGlobalResourceObject(\"SA\", \"SA_OrigDiscountPriceQuery_000\")", Text = this.GetGlobalResourceObject("SA", "SA_OrigDiscountPriceQuery_000") } });
            // helpImgUrl starts as an empty string, so an empty replacement is sent unless it is
            // set before this point.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "helpImgUrl", Text = this.helpImgUrl} });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// The service takes businessCode before fieldName, the reverse of this method's own
        /// parameter order, so the arguments are swapped on the way through.
        /// </summary>
        public static int GetFieldAuthType(string userId, string fieldName, string businessCode)
        {
            IHoldFieldAuthService service = ServiceFactory.getService() as IHoldFieldAuthService;
            return service.GetFieldAuthType(userId, businessCode, fieldName);
        }

        /// <summary>
        /// True only for type 2; for example, 0 or 1 returns false, so every other authorization
        /// type counts as not editable.
        /// </summary>
        public static bool IsHaveEditFieldAuth(int fieldAuthType)
        {
            return (fieldAuthType == 2);
        }

        #region  设置页面的多语属性
        /// <summary>
        /// Replaces the empty Text and ToolTip set in the constructor with localized strings;
        /// ToString throws if a lookup returns null, so each resource key must exist.
        /// </summary>
        private void SetLocalResourceObject()
        {
            this.OK.Text= this.GetGlobalResourceObject("UA", "btnOK").ToString();
            this.OK.ToolTip = this.GetGlobalResourceObject("SA", "ClientTip_Common_AffirmanceToolTip").ToString();
            this.OK.CssClass = "btn_normal";
            this.Cancel.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_Cancel").ToString();
            this.Cancel.ToolTip = this.GetGlobalResourceObject("SA", "ClientTip_Common_CancelToolTip").ToString();
            this.Cancel.CssClass = "btn_normal";
        }
        #endregion
        public QuotationPriceQuery()
        {
            // Height is given as the string "260" to the Unit constructor, and row headers are
            // switched on for the grid.
            Ufida.T.EAP.WebControls.Grid.TongGrid grid = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "GridDoc1", Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("260")};
            grid.RowHeaderVisible = true;
            this.GridDoc1 = grid;
            this.Cancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
            {
                ID = "Cancel",
                Text = "",
                OnClientClick = "BtnCancelClick()",
                ToolTip = "",
                TabIndex = 302
            };
            // Returning the script result lets BtnOkClick cancel the click by returning false,
            // while Cancel ignores its handler's result; TabIndex 302 and 303 place Cancel before
            // OK in keyboard order.
            this.OK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
            {
                ID = "OK",
                Text = "",
                OnClientClick = "return BtnOkClick();",
                ToolTip = "",
                TabIndex = 303
            };
        }
    }
}
