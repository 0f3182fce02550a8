/*
 * Serves a page where one partner's delivery addresses are edited in a grid and saved back through
 * the partner-address service. Page_PreLoad adds the grid and the OK and Cancel buttons to the
 * page. Page_Load then builds the grid's columns, fills the province, city and district combo
 * lists from region data and binds the partner's stored addresses read by a SQL query. The page
 * script then calls the Ajax methods: GetCityList and GetDistrictList refill region lists for a
 * chosen parent region, GetCoordinate geocodes a typed address, and SavePartner receives the
 * edited rows as JSON and creates or updates each one.
 */
using System;

namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.UIP;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Smart.Web.UI.WebControls;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using Ufida.T.AA.DTO;
    using Ufida.T.AA.Interface;
    using Ufida.T.BAP.Web;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Data;
    using Ufida.T.EAP.Excel;
    using Ufida.T.EAP.HelpImport;
    using Ufida.T.EAP.NetJoin.Utility;
    using Ufida.T.EAP.SUP.Utils;
    using Ufida.T.EAP.UFWeb;
    using Ufida.T.EAP.UIP.Base;
    using Ufida.T.EAP.VoucherExt.DTO;
    using Ufida.T.EAP.VoucherExt.Interface;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.EAP.WebControls.Grid;
    using Ufida.T.Kernel;
    using Ufida.T.SCM.DTO.GeoAPI;
    using Ufida.T.SM.DTO;
    using Ufida.T.SM.Interface;
    using Ufida.T.SM.UIP;
    using Ufida.T.UA.UAPIntegration.DTO;
    using Ufida.T.Uop.Net.Http;

    /// <summary>
    /// AjaxPro exposes the AjaxMethod members below to page script under this namespace; Page_Load
    /// registers the type so those calls reach this class.
    /// </summary>
    [AjaxNamespace("PatnerAddress")]
    public class PatnerAddress : PageAspx
    {
        #region field
        /// <summary>
        /// Rows can be added and copied; a click runs rowClick in the page script, and a double
        /// click runs BtnOkClick, the same function the OK button returns.
        /// </summary>
        readonly Ufida.T.EAP.WebControls.Grid.TongGrid GridDoc1 = new Ufida.T.EAP.WebControls.Grid.TongGrid()
        {
            ID = "GridDoc1",
            RowHeaderVisible = true,
            ColumnSizeable = true,
            AllowAdd = true,
            AllowCopy = true,
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("200"),
            OnRowClick = "rowClick",
            OnRowDblClicked = "BtnOkClick"
        };
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Cancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "Cancel",
            Text = "取消",
            OnClientClick = "BtnCancelClick()",
            ToolTip = "",
            TabIndex = 303
        };
        /// <summary>
        /// OK returns the result of BtnOkClick to the click, while Cancel only calls
        /// BtnCancelClick; the tab indexes put OK before Cancel.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button OK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "OK",
            Text = "确认",
            OnClientClick = "return BtnOkClick()",
            ToolTip = "",
            TabIndex = 302
        };
        #endregion

        #region Function

        #region 预加载
        /// <summary>
        /// The controls are created with the page object and are added here, before Page_Load
        /// configures and binds GridDoc1.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(this.GridDoc1);
            this.AddControls(this.Cancel);
            this.AddControls(this.OK);
        }
        #endregion
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region  页面加载(注册JS和CSS)
        /// <summary>
        /// Service object used by Page_Load to read the grid data and by SavePartner to read
        /// timestamps and to create and update rows.
        /// </summary>
        IPartnerAddressService partnerAddressService = ServiceFactory.getService() as IPartnerAddressService;

        public string currSkin = "Ufida";
        public string helpImgUrl = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this class with AjaxPro so the page script can call its Ajax methods.
            Utility_RWS.RegisterTypeForAjax(typeof(PatnerAddress));
            // An expiry in the past plus no-cache and no-store keep the browser from reusing an
            // old copy, so a reopened page reads the current addresses again.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
            // The help icon path follows the skin, e.g. skin Ufida gives
            // App_Themes/Ufida/images/Top/help.png under the application path.
            this.helpImgUrl = this.Request.ApplicationPath + "/App_Themes/" + this.currSkin + "/images/Top/help.png";
            Smart.Web.UI.WebControls.ColumnSetHelp.SetGridColumns(GridDoc1, "admin", "", "PatnerAddress", "", "", "");
            GridDoc1.OnColumnResize = "OnGridColumnResize";
            GridDoc1.OnRowClick = "rowClick";
            GridDoc1.OnRowCopied = "OnRowCopiedHandler";
            TextBoxColumn columnCode = new TextBoxColumn("code", "编号");
            columnCode.MaxLength = 100;
            columnCode.ReadOnly = false;
            // The hidden, read-only id, default-flag and partner-id columns keep these values on
            // each row though the user can neither see nor edit them.
            TongColumn columnID = new TongColumn("id", "id");
            columnID.MaxLength = 100;
            columnID.ReadOnly = true;
            columnID.Visible = false;
            TongColumn IsDefaultAddress = new TongColumn("isDefaultAddress", "isDefaultAddress");
            IsDefaultAddress.MaxLength = 100;
            IsDefaultAddress.ReadOnly = true;
            IsDefaultAddress.Visible = false;
            TongColumn idpartner = new TongColumn("idpartner", "idpartner");
            idpartner.MaxLength = 100;
            idpartner.ReadOnly = true;
            idpartner.Visible = false;
            // Each region level pairs a hidden id column with a visible combo column whose
            // IDColumn names it: the combo shows the region name while the id column holds the
            // chosen region's id.
            TongColumn columnIdProvince = new TongColumn("IdProvince", "ProvinceName");
            columnIdProvince.FieldName = "IdProvince";
            columnIdProvince.ReadOnly = false;
            columnIdProvince.Visible = false;


            ComboColumn columnIdProvinceDDV = new ComboColumn("ProvinceName", "省份");
            columnIdProvinceDDV.IDColumn = "IdProvince";
            columnIdProvinceDDV.FieldName = "ProvinceName";
            DropDownList ddl_province = columnIdProvinceDDV.ControlEditor as DropDownList;
            ddl_province.ID = "ddl_province";
            // Province choices are the regions whose parent id is "1"; each list item shows Name
            // and carries ID as its value.
            var bo = ServiceFactory.getService() as IBaseInfoService;
            DataTable dt = new DataTable();
            dt = bo.GetRegionByIdParentId("1");
            ServiceFactory.getService();
            if (dt != null && dt.Rows.Count != 0)
            {
                foreach (DataRow drToFir in dt.Rows)
                {
                    ddl_province.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(drToFir["Name"].ToString(), drToFir["ID"].ToString()));
                }
            }
            columnIdProvinceDDV.OnComboClick = "OnProvinceValueChange";

            TongColumn columnIdCity = new TongColumn("IdCity", "CityName");
            columnIdCity.FieldName = "IdCity";
            columnIdCity.ReadOnly = false;
            columnIdCity.Visible = false;
            ComboColumn columnIdCityDDV = new ComboColumn("CityName", "城市");

            columnIdCityDDV.IDColumn = "IdCity";
            columnIdCityDDV.FieldName = "CityName";
            DropDownList ddl_College = columnIdCityDDV.ControlEditor as DropDownList;
            // City choices are loaded for whatever province the province list has selected when
            // the page is built; a change made in a row goes to OnProvinceValueChange in the page
            // script.
            DataTable dt_Col = bo.GetRegionByIdParentId(ddl_province.SelectedValue.ToString());
            if (dt_Col != null && dt_Col.Rows.Count != 0)
            {
                foreach (DataRow drToFir in dt_Col.Rows)
                {
                    ddl_College.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(drToFir["Name"].ToString(), drToFir["ID"].ToString()));
                }
            }
            columnIdCityDDV.OnComboClick = "GetDistrictList";

            TongColumn columnIdDistrict = new TongColumn("IdDistrict", "DistrictName");
            columnIdDistrict.FieldName = "IdDistrict";
            columnIdDistrict.ReadOnly = false;
            columnIdDistrict.Visible = false;
            ComboColumn columnIdDistrictDDV = new ComboColumn("DistrictName", "地区");

            columnIdDistrictDDV.IDColumn = "IdDistrict";
            columnIdDistrictDDV.FieldName = "DistrictName";
            DropDownList ddl_College_Dis = columnIdDistrictDDV.ControlEditor as DropDownList;
            // District choices likewise come from the city list's selected value at build time.
            DataTable dt_Dis = bo.GetRegionByIdParentId(ddl_College.SelectedValue.ToString());
            if (dt_Dis != null && dt_Dis.Rows.Count != 0)
            {
                foreach (DataRow drToFir in dt_Dis.Rows)
                {
                    ddl_College_Dis.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(drToFir["Name"].ToString(), drToFir["ID"].ToString()));
                }
            }




            TextBoxColumn columnAddressName = new TextBoxColumn("shipmentAddress", "送货地址");
            columnAddressName.MaxLength = 200;
            // A change here runs OnShipmentAddressValueChange in the page script; GetCoordinate
            // below turns an address into a location string.
            columnAddressName.OnValueChange = "OnShipmentAddressValueChange";


            TongColumn columnCoordinate = new TongColumn("Coordinate", "Coordinate");
            columnCoordinate.FieldName = "Coordinate";
            columnCoordinate.ReadOnly = false;
            columnCoordinate.Visible = false;
            GridDoc1.Columns.Add(columnCode);
            GridDoc1.Columns.Add(columnID);
            GridDoc1.Columns.Add(IsDefaultAddress);
            GridDoc1.Columns.Add(idpartner);
            GridDoc1.Columns.Add(columnIdProvince);
            GridDoc1.Columns.Add(columnIdProvinceDDV);
            GridDoc1.Columns.Add(columnIdCity);
            GridDoc1.Columns.Add(columnIdCityDDV);
            GridDoc1.Columns.Add(columnIdDistrict);
            GridDoc1.Columns.Add(columnIdDistrictDDV);
            GridDoc1.Columns.Add(columnAddressName);
            GridDoc1.Columns.Add(columnCoordinate);
            // The partner id comes from the customer query string value.
            string partner = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("customer");

            if (partner != null)
            {
                // Doubling single quotes keeps a quote in the id inside the quoted literal of the
                // query below.
                partner = partner.Replace("'", "''");
            }
            // Three left joins to AA_Region supply the province, city and district names and keep
            // an address whose region id matches no region, with a null name; the aliases match
            // the FieldName of each grid column, e.g. ProvinceName for the province combo.
            string strSql = @"select AA_PartnerAddress.id,AA_PartnerAddress.code,AA_PartnerAddress.isDefaultAddress,IdProvince,P.Name as ProvinceName, 
                                IdCity,C.Name as CityName, IdDistrict,D.Name as DistrictName, shipmentAddress,Coordinate,idpartner 
                                    from AA_PartnerAddress 
                                    left join AA_Region P on AA_PartnerAddress.IdProvince = P.id
                                    left join AA_Region C on AA_PartnerAddress.IdCity = C.id
                                    left join AA_Region D on AA_PartnerAddress.IdDistrict = D.id
                                    where idpartner = '" + partner + "' order by AA_PartnerAddress.code ";

            Ufida.T.EAP.Data.UFTable tb = null;
            tb = partnerAddressService.FindUFTable(strSql);
            GridDoc1.ReadOnly = false;
            GridDoc1.DataSource = tb.DataTable;
            GridDoc1.DataBind();
            GridDoc1.AllowPaging = false;
        }
        #endregion

        #region  设置页面的多语属性
        /// <summary>
        /// Sets the button captions and tooltips from the page's local resources OK, OKToolTip,
        /// Cancel and CancelToolTip and gives both buttons the btn_normal style.
        /// </summary>
        private void SetLocalResourceObject()
        {
            this.OK.Text = this.GetLocalResourceObject("OK").ToString();
            this.OK.ToolTip = this.GetLocalResourceObject("OKToolTip").ToString();
            this.OK.CssClass = "btn_normal";
            this.Cancel.Text = this.GetLocalResourceObject("Cancel").ToString();
            this.Cancel.ToolTip = this.GetLocalResourceObject("CancelToolTip").ToString();
            this.Cancel.CssClass = "btn_normal";
        }

        #endregion

        /// <summary>
        /// Takes the grid rows as a JSON array of PartnerAddressDTO and returns an empty string
        /// once they are saved, or a message when two rows share a code, in which case no row is
        /// written.
        /// </summary>
        [AjaxMethod]
        public string SavePartner(string partnerAddressList)
        {
            string errorMessage = "";
            IPartnerService partnerService = ServiceFactory.getService() as IPartnerService;
            List<PartnerAddressDTO> partnerAddressDTOList = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<List<PartnerAddressDTO>>(partnerAddressList);
            bool ctrl = false;
            // If no row is flagged as default, the first row is made default after the duplicate
            // check, so a non-empty list is saved with a default address.
            if (partnerAddressDTOList.FindIndex(item => item.IsDefaultAddress == true) > -1)
            {
                ctrl = true;
            }
            foreach (var item in partnerAddressDTOList)
            {
                // Each code is compared against all rows, and the first repeated code stops the
                // save before any service call.
                if (partnerAddressDTOList.FindAll(e => e.Code == item.Code).Count() > 1)
                {
                    errorMessage = "联系方式编码不能重复！";
                    return errorMessage;
                }
            }
            if (!ctrl && partnerAddressDTOList.Count > 0)
            {
                partnerAddressDTOList[0].IsDefaultAddress = true;
            }
            foreach (var partneraddressDTO in partnerAddressDTOList)
            {
                // Each row's partner is looked up by its partner id, and that partner's code is
                // set as the dynamic field PartnerCode before the row is saved.
                PartnerDTO partnerDTO = partnerService.FindById(partneraddressDTO.Idpartner);
                partneraddressDTO.SetDynamicFieldValue("PartnerCode", partnerDTO.Code);
                if (string.IsNullOrEmpty(partneraddressDTO.Code))
                {
                    // A missing code starts at the row count plus one and is bumped until no row
                    // holds it, e.g. three rows holding 0001, 0004 and an empty code start at 4,
                    // find 0004 taken, and the empty row gets 0005.
                    int maxCode = partnerAddressDTOList.Count + 1;
                    string Code = maxCode.ToString().PadLeft(4, '0');
                    while (partnerAddressDTOList.FindIndex(e => e.Code == Code) > -1)
                    {
                        maxCode = maxCode + 1;
                        Code = maxCode.ToString().PadLeft(4, '0');
                    }
                    partneraddressDTO.Code = Code;
                }
                // A row with an id is an existing address and is updated; a row without one is
                // created.
                if (partneraddressDTO.ID != null && !string.IsNullOrEmpty(partneraddressDTO.ID.ToString()))
                {
                    partneraddressDTO.Status = Ufida.T.EAP.Domains.DTOStatus.Updated;
                    // The stored ts of the row is read by id and copied onto the DTO before
                    // Update; when no stored row matches, Update gets the DTO with the Ts it
                    // arrived with.
                    string strSqlTS = string.Format(@"SELECT PartnerAddressDTO.id,PartnerAddressDTO.ts
                                                    FROM dbo.AA_PartnerAddress PartnerAddressDTO 
                                                WHERE PartnerAddressDTO.id = '{0}' ", partneraddressDTO.ID.ToString().Replace("'", "''"));
                    Ufida.T.EAP.Data.UFTable ufTableTSDC = partnerAddressService.FindUFTable(strSqlTS);
                    if (ufTableTSDC.Count > 0)
                    {
                        partneraddressDTO.Status = Ufida.T.EAP.Domains.DTOStatus.Updated;
                        partneraddressDTO.Ts = ufTableTSDC[0][1].ToString();
                    }

                    partnerAddressService.Update(partneraddressDTO);
                }
                else
                {
                    partnerAddressService.Create(partneraddressDTO);
                }
            }
            // Reached with the message still empty after every row has been created or updated.
            return errorMessage;

        }

        /// <summary>
        /// Returns the child regions of a province as id_name pairs joined by *, e.g. rows (11, A)
        /// and (12, B) give 11_A*12_B; no rows give an empty string.
        /// </summary>
        [AjaxMethod]
        public string GetCityList(string idprovince)
        {
            string result = "";
            var baseInfoBO = ServiceFactory.getService() as IBaseInfoService;
            DataTable dt = baseInfoBO.GetRegionByIdParentId(idprovince);
            if (dt != null && dt.Rows.Count != 0)
            {
                foreach (DataRow drToFir in dt.Rows)
                { result += drToFir["ID"].ToString() + "_" + drToFir["Name"].ToString() + "*"; }
            }
            return result.TrimEnd('*').ToString();
        }


        /// <summary>
        /// Same format as GetCityList, for the regions whose parent is the given city.
        /// </summary>
        [AjaxMethod]
        public string GetDistrictList(string idcity)
        {
            string result = "";
            var baseInfoBO = ServiceFactory.getService() as IBaseInfoService;
            DataTable dt = baseInfoBO.GetRegionByIdParentId(idcity);
            if (dt != null && dt.Rows.Count != 0)
            {
                foreach (DataRow drToFir in dt.Rows)
                { result += drToFir["ID"].ToString() + "_" + drToFir["Name"].ToString() + "*"; }
            }
            return result.TrimEnd('*').ToString();
        }

        /// <summary>
        /// Asks a web geocoding service for the address and returns the location of the first
        /// match, or an empty string when the reply is missing, its info is not OK or it has no
        /// matches.
        /// </summary>
        [AjaxMethod]
        public string GetCoordinate(string address)
        {
            string jsonString = new THttp().Get($"https://restapi.amap.com/v3/geocode/geo?address={address}&key=YOUR_AMAP_KEY", 10000);
            var result = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<GeoSearchAddressEntity>(jsonString);
            if (result != null && result.info == "OK" && result.count > 0)
            {
                return result.geocodes[0].location;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
