/*
 * Builds a page with a grid for entering stock locations and quantities, limited to one warehouse.
 * Page_PreLoad adds the grid host and the OK/Cancel buttons, and Page_Load configures that grid
 * through GridHelper from query-string and request values before LoadTableInfo applies the
 * settings. Client handlers named in the grid settings can call back through AjaxPro to
 * GetCurrentPosition and GetCurrentLocationDetails. Both of those delegate to stock services
 * obtained from ServiceFactory.
 */
using System;
using System.Collections.Generic;
using Ufida.T.UIP.Web.GridUI.AspNet.GridUI;
using Ufida.T.ST.Interface;
using Ufida.T.ST.DTO;
using System.Data;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Aop;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.UIP.WebComponent;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Smart.Web.UI.WebControls.SmartGrid;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    /// <summary>
    /// 功能描述：调拨单存货位置多仓库录入界面
    /// </summary>
    [AjaxNamespace("Stock_StockTools_PositionInitMultiLocation")]
    public class PositionInitMultiLocation : PageAspx
    {
        //声明一个表格对象
        private GridHelper gh;
        /// <summary>
        /// GridHelper renders into this div, and Page_PreLoad gives it a fixed size.
        /// </summary>
        private readonly HtmlGenericControl divGrid = new HtmlGenericControl("div") { ID = "divGrid" };
        /// <summary>
        /// The client handler ends with return false, so clicking runs only clickOK in the browser
        /// and never posts the page back; btnCancel works the same way with clickCancel.
        /// </summary>
        private readonly Button btnOK = new Button() { ID = "btnOK", TabIndex = 2001, AccessKey = "O", OnClientClick = "clickOK();return false;" };
        private readonly Button btnCancel = new Button() { ID = "btnCancel", CssClass = "rightButton", TabIndex = 2002, AccessKey = "C", OnClientClick = "clickCancel();return false;" };

        private string rootName = string.Empty;
        protected override void Page_PreLoad()
        {
            this.divGrid.AddStyle("width: 540px; height: 250px; margin-bottom: 10px;");
            AddControls(divGrid);
            AddControls(btnOK);
            AddControls(btnCancel);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 业务处理
            // Registering the type makes its AjaxMethod members callable from client script under
            // the AjaxNamespace name declared on the class.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(PositionInitMultiLocation));
            Ufida.T.UIP.SystemManager.RegisterDecimalDigit(this.Page);
            BasePage myPage = new BasePage();
            myPage.RegCtlCss(this);
            // A missing value becomes empty, and single quotes are doubled so the value stays
            // inside the quoted literal of the filters set on the InvLocation column below, e.g.
            // a'b becomes a''b.
            string IDWarehouse = (Request.QueryString["IDWarehouse"] ?? string.Empty).Replace("'", "''");
            // Convert.ToBoolean returns false for a missing parameter, leaving Quantity2 editable,
            // and throws FormatException for text other than true or false.
            bool issingleunit_dy = Convert.ToBoolean(Request.QueryString["issingleunit_dy"]);

            // These three settings stop the browser and proxies from reusing a cached copy, so
            // every open reloads the page.
            Response.Expires = 0;
            Response.Cache.SetNoStore();
            Response.AppendHeader("Pragma", "no-cache");
            rootName = this.GetGlobalResourceObject("ST", "ClientTip_Common_SelectInventoryClass_02").ToString();

            //国际化
            Object okText = this.GetGlobalResourceObject("ST", "ClientTip_Common_OK");
            if (okText != null)
                btnOK.Text = okText.ToString();
            Object closeText = this.GetGlobalResourceObject("ST", "ClientTip_Common_Cancel");
            if (closeText != null)
                btnCancel.Text = closeText.ToString();

            this.gh = new GridHelper(divGrid, "PositionInitMultiLocation");
            
            // Names the client function the grid calls after it has loaded.
            this.gh.TableInfo.SetFieldValue("AfterLoadGrid", "myAfterLoadGrid");
            //表格上现存量的参照、下拉字段设置
            this.gh.TableInfo.FindColumn("InvLocation").SetFieldValue("OnRefChanged", "BodyRefChanged");
            this.gh.TableInfo.FindColumn("InvLocation").SetFieldValue("RefAddPage", "../BAPView/BaseInfoCard.aspx?pId=baseInfoCardView&sysId=aa&mId=aa1024");
            // The drop-down and the reference dialog get the same filter: enabled leaf locations
            // of the given warehouse, e.g. IDWarehouse=5 gives InvLocationDTO.idWarehouse='5' and
            // InvLocationDTO.Disabled=0 and InvLocationDTO.IsEndNode=1.
            this.gh.TableInfo.FindColumn("InvLocation").SetFieldValue("DropDownWhere", "InvLocationDTO.idWarehouse='" + IDWarehouse + "' and InvLocationDTO.Disabled=0 and InvLocationDTO.IsEndNode=1");
            this.gh.TableInfo.FindColumn("InvLocation").SetFieldValue("RefWhere", "InvLocationDTO.idWarehouse='" + IDWarehouse + "' and InvLocationDTO.Disabled=0 and InvLocationDTO.IsEndNode=1");
            this.gh.TableInfo.FindColumn("InvLocation").ShowRefButton = "true";
            this.gh.TableInfo.FindColumn("InvLocation").ShowComboButton = "false";
            this.gh.TableInfo.FindColumn("InvLocation").RefDataSource = "PurchaseRefInvLocationDTO";
            // Only the exact string false removes the add option, and a missing value keeps the
            // default.
            if (Request["HasLocationAddAuth"] == "false")
            {
                this.gh.TableInfo.FindColumn("InvLocation").SetFieldValue("AllowAdd", false);
            }
            // When issingleunit_dy is true, Quantity2 is read-only.
            if (issingleunit_dy == true)
            {
                this.gh.TableInfo.FindColumn("Quantity2").ReadOnly = true;
            }
            else
            {
                this.gh.TableInfo.FindColumn("Quantity2").ReadOnly = false;
            }
            // Edits to either quantity column raise the same client handler.
            this.gh.TableInfo.FindColumn("Quantity").SetFieldValue("OnValueChange", "BodyOnValueChange");
            this.gh.TableInfo.FindColumn("Quantity2").SetFieldValue("OnValueChange", "BodyOnValueChange");
            // Rows can't be copied or inserted, and the grid starts with five empty rows.
            this.gh.TableInfo.AllowCopy = false;
            this.gh.TableInfo.AllowCopyNew = false;
            this.gh.TableInfo.AllowInsert = false;
            this.gh.TableInfo.EmptyRowCount = 5;
            // As with HasLocationAddAuth, only the exact string false makes the whole grid
            // read-only.
            if (Request["HasOperationAuth"] == "false") this.gh.TableInfo.ReadOnly = true;
            // Runs after every TableInfo setting above, so those settings reach the rendered grid.
            this.gh.LoadTableInfo();
            #endregion
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        //获取现存量
        [AjaxMethod()]
        public Dictionary<string, string> GetCurrentPosition(QueryParamDTO queryParmDTO, List<string> invlocationids)
        {
            ICurrentStock service = (Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStock); 
            UFTable dt = service.GetCurrentPosition(queryParmDTO, invlocationids);
            Dictionary<string, string> Dictionary = new Dictionary<string, string>();
            foreach (DataRow dr in dt.DataTable.Rows)
            {
                // Each row is keyed by IDInvLocation, and the value joins base and sub quantity
                // with a newline, e.g. 12.5 and 3 give "12.5\n3". A repeated location ID makes
                // Dictionary.Add throw ArgumentException.
                Dictionary.Add(dr["IDInvLocation"].ToString(), dr["BaseQuantity"].ToString() + "\n" + dr["SubQuantity"].ToString());
            }
            return Dictionary;
        }

        //根据ID查询存货位置信息列表
        [AjaxMethod()]
        public List<Ufida.T.ST.DTO.MultiLocationDetailDTO> GetCurrentLocationDetails(String detailid)
        {
            IPositionInit service = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IPositionInit);
            // The as cast yields null if the service result is not a List of
            // MultiLocationDetailDTO.
            return service.FindByDetailID(detailid) as List<Ufida.T.ST.DTO.MultiLocationDetailDTO> ;
        }
    }
}
