/*
 * Lists a document type's records for selection and upload. Page_PreLoad adds the field-built
 * controls to the page, and CollectControls hands the same instances to the base page's search,
 * header, container, bottom and upload-button slots. The AjaxPro method Search1_Click reads
 * docType from the query string and calls ProcessData for it. It then fetches the grid for that
 * docType and returns the row count, with the grid included only when it has rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T;
using Ufida.T.BAP.Util;
using Ufida.T.SM.UIP;
using Ufida.T.UIP.Common;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.TP.B2BMall;
using Lanmeria.TP.B2BMall.UIP;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.WebControls.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using AjaxPro;
using Ufida.T.EAP.Data;



namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    /// <summary>
    /// 上传资料页面
    /// </summary>
    [AjaxPro.AjaxNamespace("B2BMallAJax")]
    public class B2BUploadList : BaseUploadPage
    {
     
        /// <summary>
        /// Adds each field-built control to the page before load. The upload button gets a fixed
        /// 210px width just before it is added.
        /// </summary>
        protected override void Page_PreLoad()
        {
          this.AddControls(gridContainer1);
          this.AddControls(SimpleSearchControl1);
          this.AddControls(Search1);
          this.AddControls(gridHeader1);
          this.AddControls(gridBottom1);
          btnOK.AddStyle("width:210px;");
          this.AddControls(btnOK);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        
           /// <summary>
           /// The controls are created in field initializers, so they already exist when
           /// Page_PreLoad and CollectControls run.
           /// </summary>
           private readonly HtmlGenericControl gridContainer1 = new HtmlGenericControl("div") { ID = "gridContainer1" };
           private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl SimpleSearchControl1 = new Ufida.T.EAP.SearchControl.SimpleSearchControl() { ID = "SimpleSearchControl1", ControlWidth = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("270px"), IsAutoValidation = true, SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.Simple, LayoutColumns = 2, LayoutStyle = Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.ByDefnvcMode };
           private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Search1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "Search1", Text = "查询", TabIndex = 100  } ;
           private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder gridHeader1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder() { ID = "gridHeader1" };
           private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder gridBottom1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder() { ID = "gridBottom1" };
           /// <summary>
           /// The label starts with a selected count of 0. Nothing in this class updates that text.
           /// </summary>
           private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnOK = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton() { ID = "btnOK", Value = "(已选择【0】)上传已选择的存货" };

        /// <summary>
        /// Assigns the base-class slots to the same instances that Page_PreLoad added, so both
        /// refer to the controls actually on the page.
        /// </summary>
        protected override void CollectControls()
        {
            this.SearchControl = SimpleSearchControl1;
            this.GridHeader = gridHeader1;
            this.GridContainer = gridContainer1;
            this.GridBottom = gridBottom1;
            this.UploadButton = btnOK;
        }
        /// <summary>
        /// Called from client script through AjaxPro. Whatever the lambda puts in ctx.Data is
        /// carried back in the PageLoadContext that ProcessPostData returns.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext Search1_Click()
        {
            
              return ProcessPostData(ctx => {          
               // docType comes from the query string and is null when the parameter is absent. It
               // is passed on unchanged to both calls below.
               var docType = Request.QueryString["docType"];      
                ProcessData(docType);
              // Passes 0 and int.MaxValue as the range arguments, so the upper bound places no
              // limit on how many rows come back.
              var grid = GetGridData(docType, 0, int.MaxValue);
              // If any level of the chain is null, or there are zero rows, the response is { Count
              // = 0 } with no UFData member. Client code must therefore cope with UFData being
              // absent.
              if (grid != null && grid.DataTable != null && grid.DataTable.Rows != null && grid.DataTable.Rows.Count > 0)
              {
                ctx.Data = new { Count = grid.DataTable.Rows.Count, UFData = grid };
              }
              else
              {
                ctx.Data = new { Count = 0};
              }
            });
        }


    }
}
