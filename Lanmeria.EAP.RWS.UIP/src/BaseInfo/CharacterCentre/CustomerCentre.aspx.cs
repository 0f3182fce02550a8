/*
 * Sets up a customer picker: a reference combo box showing its list in a drop-down grid, limited
 * by the user's data permissions. When the user's marketing organisation has an ID other than 1,
 * it is also limited by that organisation. Page_Load builds the filter strings and configures the
 * combo. It then reads the cached column set and match mode for the grid's key and gives the grid
 * a deduplicated field list. CollectControls passes only the container, info label and combo to
 * the voucherTreeView view. The direction label and grid are registered in Page_PreLoad.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Cache;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Base.Services;
using Ufida.T.BAP.DTO;
using Ufida.T.BAP.Web.Service;
using Ufida.T.BAP.Web.Manager;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.EAP.DataStruct.DataCache;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;
using Lanmeria.EAP.Base.Utils;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Interface.Voucher;
using Ufida.T.EAP.Aop;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Message.DTO;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SD.Interface;
using Ufida.T.SD.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.TSystem.Web.UI.Exceptions;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Core;
using Ufida.T.EAP.AopBase;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.AA.DTO;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.QueryExt.Web;
using Ufida.T.BAP.Web.BaseInfo;
using Ufida.T.AA.Web.AA;
using Ufida.T.SM.Login.UIP_RWS;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Base.Method;
using Ufida.T.EAP.Privilege.UIP_RWS;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BaseInfo.AA.QueryForm;
namespace Lanmeria.EAP.RWS.UIP.BaseInfo.CharacterCentre
{
    public class CustomerCentre : TongPage
    {
        #region Controls
        private readonly Label Direction = new Label() { ID = "Direction" };
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly Literal BizInfoLabel = new Literal() { ID = "BizInfoLabel" };
        private readonly DropDownGrid DropDownGrid1 = new DropDownGrid() { ID = "DropDownGrid1" };
        private readonly RefComboBox refCoustomer = new RefComboBox() { ID = "refCoustomer" };
        /// <summary>
        /// Resolved once per page instance at field initialization and used in Page_Load to find
        /// the current user's marketing organisation.
        /// </summary>
        IPartnerService partnerService = ServiceFactory.getService() as IPartnerService;

        #endregion
        #region Methods

        protected override void Page_PreLoad()
        {
            AddControls(Direction);
            AddControls(voucherContainer);
            AddControls(BizInfoLabel);
            AddControls(DropDownGrid1);
            AddControls(refCoustomer);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {       
            // dataAuthSql ends up as the permission SQL for PartnerDTO and is later joined with
            // "and" into both combo filters. otherSql stays a single space unless the market
            // filter applies.
            string dataAuthSql = " 1=1";    //用户数据权限
            dataAuthSql = new PrivilegeManager().GetDataAuthSql("PartnerDTO");
            string otherSql = " ";  //过滤类别数据权限

            #region 增加市场分组数据权限过滤
            MarketingOrganDTO currentMarket = this.partnerService.GetMarketByCurrentLogInUser();
            // Example: a market with ID 5 appends " and PartnerDTO.IdmarketingOrgan='5'" to
            // dataAuthSql and sets otherSql to " 1=1 and PartnerClassDTO.IdmarketingOrgan='5'". A
            // null market or ID 1 adds nothing.
            if (currentMarket != null && currentMarket.ID.ToString() != "1")
            {
                dataAuthSql += " and PartnerDTO.IdmarketingOrgan='" + currentMarket.ID + "'";
                otherSql = " 1=1 and PartnerClassDTO.IdmarketingOrgan='" + currentMarket.ID + "'";
            }
            #endregion

            Direction.Text = this.GetGlobalResourceObject("AA", "DirectionTitle").ToString();
            DropDownGrid1.ID = "DropDownGrid1";
            DropDownGrid1.AllowEdit = false;

            refCoustomer.ID = "refCoustomer";
            refCoustomer.RenderInitScript = false;
            // DropDownPanelID links the combo to DropDownGrid1 by its ID string, so changing one
            // ID means changing the other.
            refCoustomer.DropDownPanelID = "DropDownGrid1";
            refCoustomer.RefDataSource = "RefPartnerDTO";
            refCoustomer.RefObject = "PartnerDTO";
            refCoustomer.ShowRefButton = true;
            refCoustomer.ShowComboButton = false;
            // Both filters exclude disabled partners and PartnerType '226' and then append the
            // permission SQL. RefWhere also puts otherSql and a colon in front. With no market
            // filter it therefore begins " :PartnerDTO.Disabled = 0".
            refCoustomer.DropDownWhere = " PartnerDTO.Disabled = 0 and PartnerDTO.PartnerType <> '226' and " + dataAuthSql;//添加过滤条件，平台日常里不能查出员工
            refCoustomer.RefWhere = otherSql + ":PartnerDTO.Disabled = 0 and PartnerDTO.PartnerType <> '226' and " + dataAuthSql;//添加过滤条件，平台日常里不能查出员工
            refCoustomer.AllowAdd = false;
            refCoustomer.AutoLoadData = true;
            refCoustomer.AddExtendAttribute("fieldType", "DTO");
            refCoustomer.DropDownStyle = EnumDropDownStyle.Floatable;
            refCoustomer.RefAddPage = "~/BAPView/BaseInfoCard.aspx?sysId=aa&mId=aa1003&pId=baseInfoCardView";
            refCoustomer.AllowColumnSet = false;
            // The cache key is "DropDownGrid_" plus RefObject, lowered; here it becomes
            // "dropdowngrid_partnerdto".
            string dropDownGridName = "DropDownGrid_" + refCoustomer.RefObject;//都是小写，DropDownGrid_+DTO名
            dropDownGridName = dropDownGridName.ToLower();

            // The column cache is initialized before its dictionaries are read. The ContainsKey
            // checks mean a missing key leaves RefDropDownFields as it was and adds no match-mode
            // attribute.
            VoucherHelper.InitDropDownGridColumns();
            Dictionary<string, string> refColumns = null;
            Dictionary<string, string> refDropDownMatchModes = null;
            refColumns = DataCache.DropDownColumnSetCache.RefDropDownColumns;
            refDropDownMatchModes = DataCache.DropDownColumnSetCache.RefDropDownMatchModes;
            if (refColumns.ContainsKey(dropDownGridName))
            {
                refCoustomer.RefDropDownFields = refColumns[dropDownGridName];
            }
            if (refDropDownMatchModes.ContainsKey(dropDownGridName))
            {
                // A cached match mode of "2" adds no attribute. Any other value is passed on as
                // the dropDownGridMatchMode extended attribute.
                if (refDropDownMatchModes[dropDownGridName] != "2")
                {
                    refCoustomer.AddExtendAttribute("dropDownGridMatchMode", refDropDownMatchModes[dropDownGridName]);
                }
            }

            string refFields = refCoustomer.RefDropDownFields;
            string allRefFields = string.Empty;//给参照的所有Field用，因参照Field之间可能交叉重合，故要做下面处理
            if (!string.IsNullOrEmpty(refFields))
            {
                // Each entry keeps only the text before its first ':'. It is appended with a
                // trailing comma unless ",field," already occurs. Example:
                // "name:80,code:120,code:60" gives "name,code,".
                string[] columns = refFields.Split(new char[] { ',' });
                foreach (string column in columns)
                {
                    string field = column.Split(new char[] { ':' })[0] + ",";
                    if (allRefFields.IndexOf("," + field) < 0)
                    {
                        allRefFields += field;
                    }
                }
            }
            // The grid receives the comma-terminated list, or an empty string when the combo has
            // no drop-down fields.
            DropDownGrid1.AllRefDropDownFields = allRefFields;
        }

        #region Views
        protected override string ViewName
        {
            get { return "voucherTreeView"; }
        }
        #endregion
        protected override Dictionary<string, Control> CollectControls()
        {
            // Keys name what the view can bind; DropDownGrid1 and Direction are not in this map.
            return new Dictionary<string, Control>
            {
                {"voucherContainer", this.voucherContainer},
                {"bizInfoLabel", this.BizInfoLabel},
                {"refCoustomer", refCoustomer}
            };
        }
        #endregion
    }
}
