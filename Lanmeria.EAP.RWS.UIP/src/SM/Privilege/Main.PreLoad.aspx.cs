/*
 * Builds the privilege page's controls before load. Each control gets its localized caption, CSS
 * class, inline style or lookup attributes and is then handed to AddControls. Captions come from
 * global resources under the "Privilege" and "Common" class keys. The layout is three tabs matched
 * to three page views and three sets of save/return buttons. Most data categories repeat one
 * block: an option check box, filter references, a combined reference box, a detail check box and
 * a detail reference. No value is read back in this method; it only sets up presentation and
 * lookup attributes.
 */
namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
	using Lanmeria.EAP.TSystem.ClientProxy;
	using Lanmeria.EAP.TSystem.Web.UI.WebControls;
	using Lanmeria.EAP.TSystem.Webfacility;
	using Lanmeria.EAP.AopBase;
	using Lanmeria.EAP.AopBase.DataProvider;
	using Lanmeria.EAP.Interface.ErrorInfo;
	using Lanmeria.EAP.Interface.ErrorInfo.Exceptions;
	using Lanmeria.EAP.ServiceProxy;
	using Newtonsoft.Json.Linq;
	using System.Linq.Expressions;
	using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
	using Lanmeria.EAP.DataStruct.CollectionStruct;
	using Lanmeria.EAP.TSystem.Websupport;
	using Lanmeria.EAP.DataStruct;
	using AjaxPro;
	using Lanmeria.EAP.TSystem.DataStruct.Filter;
	using Lanmeria.EAP.DataStruct.MetaData;
	using Lanmeria.EAP.RWS.UIP.Bll;
	using Lanmeria.EAP.TSystem.Web;
	using Lanmeria.EAP.TSystem.Web.UI;
	using Smart.Web.UI.WebControls;
	using BCL = Lanmeria.EAP.TSystem.Web.UI.WebControls;
	using System.Data.SqlClient;
	using System.Collections.Concurrent;
	using Lanmeria.EAP.RWS.Base;
	using Lanmeria.EAP.RWS.UIP.App_Code;
	using Lanmeria.TP.Web.Core.Tenant;

	public partial class Main : PrivilegePageBase
	{
		/// <summary>
		/// Overrides the base page's pre-load step and keeps no state of its own. Each statement
		/// either sets a property on a declared control or registers it through AddControls. The
		/// steps run in sequence with no branches, so each run produces the same setup. A new
		/// control needs its own configure-then-register pair here, in the same style.
		/// </summary>
		protected override void Page_PreLoad()
		{
			// Label22 and DropDownComboList1 are registered as they are; nothing is set on them in
			// this method.
			this.AddControls(Label22);
			this.AddControls(DropDownComboList1);
			// Only the title's caption is looked up. lblAuthName below is registered with no text
			// assigned in this method.
			this.lblTitle.Text = this.GetGlobalResourceObject("Privilege", "CurrentAuthedUser");
			this.AddControls(this.lblTitle);
			this.AddControls(this.lblAuthName);
			// Tabs and page views are added in the same order (tab1/PageView1, tab2/PageView2,
			// tab3/PageView3), so each tab and its matching view sit at the same index: 0, 1 or 2.
			// Keep both lists in the same order when adding or removing one.
			this.tabS1.Tabs.Add(this.tab1);
			this.tabS1.Tabs.Add(this.tab2);
            this.tabS1.Tabs.Add(this.tab3);
			this.AddControls(this.tabS1);
			// MultiPage1 gets the "clearfix" class and an inline height of 100% of its parent.
			// tab1 below is the only tab that gets the same 100% height.
			this.MultiPage1.Attributes["class"] = "clearfix";
			this.MultiPage1.AddStyle("height:100%;");
			this.MultiPage1.PageViews.Add(this.PageView1);
			this.MultiPage1.PageViews.Add(this.PageView2);
            this.MultiPage1.PageViews.Add(this.PageView3);
			this.AddControls(this.MultiPage1);
			// Each tab caption is a separate "Privilege" resource key, read at run time, so
			// translations change without touching this code.
			this.tab1.Text = this.GetGlobalResourceObject("Privilege", "FFAuthSet");
			this.tab1.AddStyle("height:100%;");
			this.tab2.Text = this.GetGlobalResourceObject("Privilege", "UA_DataAuthSetting");
			this.tab3.Text = this.GetGlobalResourceObject("Privilege", "FI_DataAuthSetting");
			// First button set: Button1 is captioned "AuthCopy" and fixed at 160px. Button1,
			// btnSave and Button2 all use the "btn_normal big" class. The save and return captions
			// come from the shared "Common" resources, the same keys reused by the later
			// save/return buttons.
			this.Button1.Attributes["class"] = "btn_normal big";
			this.Button1.AddStyle("width:160px;");
			this.Button1.Value = this.GetGlobalResourceObject("Privilege", "AuthCopy");
			this.AddControls(this.Button1);
			this.btnSave.Attributes["class"] = "btn_normal big";
			this.btnSave.Value = this.GetGlobalResourceObject("Common", "CommonSave");
			this.AddControls(this.btnSave);
			this.Button2.Attributes["class"] = "btn_normal big";
			this.Button2.Value = this.GetGlobalResourceObject("Common", "CommonReturn");
			this.AddControls(this.Button2);
			// Section containers use two classes. "divDataConfig1" goes to MarketingOrgan,
			// Department, BankAccount, Warehouse, WageClass, CPMCopartner, Process, ProcessTeam,
			// Equipment and WorkCenter. "divDataConfig" goes to Person, Maker, Project, Partner,
			// Inventory, Store and Member. Moving a section to the other look means changing its
			// class here.
			this.divMarketingOrgan.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divMarketingOrgan);
			this.divDepartment.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divDepartment);
			this.divBankAccount.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divBankAccount);
			this.divWarehouse.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divWarehouse);
			this.divPerson.Attributes["class"] = "divDataConfig";
			this.AddControls(this.divPerson);
			// divMaker and divProject are pinned to 250px with !important, so a stylesheet height
			// cannot override them. divMember's inline 282px has no !important, so a stylesheet
			// height marked !important would still win over it.
			this.divMaker.Attributes["class"] = "divDataConfig";
			this.divMaker.AddStyle("height:250px!important");
			this.AddControls(this.divMaker);
			this.divProject.Attributes["class"] = "divDataConfig";
			this.divProject.AddStyle("height:250px!important");
			this.AddControls(this.divProject);
			this.divPartner.Attributes["class"] = "divDataConfig";
			this.AddControls(this.divPartner);
			this.divInventory.Attributes["class"] = "divDataConfig";
			this.AddControls(this.divInventory);
			this.divStore.Attributes["class"] = "divDataConfig";
			this.AddControls(this.divStore);
			this.divMember.Attributes["class"] = "divDataConfig";
			this.divMember.AddStyle("height:282px");
			this.AddControls(this.divMember);
			this.divWageClass.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divWageClass);
			this.divCPMCopartner.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divCPMCopartner);
			this.divProcess.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divProcess);
			this.divProcessTeam.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divProcessTeam);
			this.divEquipment.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divEquipment);
			this.divWorkCenter.Attributes["class"] = "divDataConfig1";
			this.AddControls(this.divWorkCenter);
			// refMarketingOrgan gets only the datasource attribute. The per-section
			// marketing-organ references below also set the two popup flags. Attribute values are
			// plain strings, so each flag is the text "true".
			this.refMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.AddControls(this.refMarketingOrgan);
			// The Department section sets the template most later sections repeat. It has
			// chk...Option1 captioned "OptionAuth", a 12px label captioned "Commom006", and a
			// marketing-organ reference with datasource MarketingOrganDTO plus both flags. Then
			// come RefCb..., chk...Option2 captioned "DetailAuth", and the detail reference.
			// Resource keys are used exactly as spelled.
			this.chkDepartmentOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkDepartmentOption1);
			// FontUnit("12px") builds the size from the string each time. Every captioned Label in
			// this method except lblTitle gets this same 12px size.
			this.Label23.Font.Size = new FontUnit("12px");
			this.Label23.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label23);
			this.refDepartmentMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refDepartmentMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refDepartmentMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refDepartmentMarketingOrgan);
			// RefCbDepartment and refDepartment get no attributes here, so any data source they
			// use is not set by this method.
			this.AddControls(this.RefCbDepartment);
			this.chkDepartmentOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkDepartmentOption2);
			this.AddControls(this.refDepartment);
			// The BankAccount section follows the Department template step for step, with Label27
			// as its "Commom006" caption.
			this.chkBankAccountOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkBankAccountOption1);
			this.Label27.Font.Size = new FontUnit("12px");
			this.Label27.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label27);
			this.refBankAccountMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refBankAccountMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refBankAccountMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refBankAccountMarketingOrgan);
			this.AddControls(this.RefCbBankAccount);
			this.chkBankAccountOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkBankAccountOption2);
			this.AddControls(this.refBankAccount);
			// The Warehouse section repeats the template. hiddenWareHouse is registered at the end
			// of it with nothing set on it.
			this.chkWarehouseOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkWarehouseOption1);
			this.Label25.Font.Size = new FontUnit("12px");
			this.Label25.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label25);
			this.refWarehouseMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refWarehouseMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refWarehouseMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refWarehouseMarketingOrgan);
			this.AddControls(this.RefCbWarehouse);
			this.chkWarehouseOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkWarehouseOption2);
			this.AddControls(this.refWarehouse);
			this.AddControls(this.hiddenWareHouse);
			// The Employee section adds a second filter, refPersonDept (DepartmentDTO, tip flag
			// only, no refpopdisplayincludestop), between the marketing-organ reference and
			// RefCbEmployee. Unlike the Department, BankAccount and Warehouse detail references,
			// refEmployee gets a datasource here: PersonDTO.
			this.chkEmployeeOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkEmployeeOption1);
			this.Label24.Font.Size = new FontUnit("12px");
			this.Label24.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label24);
			this.refEmployeeMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refEmployeeMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refEmployeeMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refEmployeeMarketingOrgan);
			this.refPersonDept.Attributes["datasource"] = "DepartmentDTO";
			this.refPersonDept.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refPersonDept);
			this.AddControls(this.RefCbEmployee);
			this.chkEmployeeOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkEmployeeOption2);
			this.refEmployee.Attributes["datasource"] = "PersonDTO";
			this.AddControls(this.refEmployee);
			// The Biller section repeats the template with no extra filters. refBiller gets no
			// datasource in this method.
			this.chkBillerOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkBillerOption1);
			this.Label26.Font.Size = new FontUnit("12px");
			this.Label26.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label26);
			this.refBillerMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refBillerMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refBillerMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refBillerMarketingOrgan);
			this.AddControls(this.RefCbBiller);
			this.chkBillerOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkBillerOption2);
			this.AddControls(this.refBiller);
			// The three maker containers float left with a 15px left margin, so they sit side by
			// side rather than stacking.
			this.divMakerVoucher.AddStyle(" margin-left:15px;float:left");
			this.AddControls(this.divMakerVoucher);
			this.divMakerDoc.AddStyle(" margin-left:15px;float:left");
			this.AddControls(this.divMakerDoc);
			this.divMakerAuditDoc.AddStyle(" margin-left:15px;float:left");
			this.AddControls(this.divMakerAuditDoc);
			// The voucher, audit-voucher, doc and audit-doc check boxes have their left margin
			// zeroed; none of them gets a caption here.
			this.cbVoucher.AddStyle("margin-left: 0px;");
			this.AddControls(this.cbVoucher);
			this.chkAuditVoucher.AddStyle("margin-left: 0px;");
			this.AddControls(this.chkAuditVoucher);
			this.cbDoc.AddStyle("margin-left: 0px;");
			this.AddControls(this.cbDoc);
			this.chkAuditDoc.AddStyle("margin-left: 0px;");
			this.AddControls(this.chkAuditDoc);
			// The Project section adds refProjectClass (ProjectClassDTO, tip flag only) as a
			// second filter before RefCbProject. refProject gets no datasource here.
			this.chkProjectOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkProjectOption1);
			this.Label28.Font.Size = new FontUnit("12px");
			this.Label28.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label28);
			this.refProjectMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refProjectMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refProjectMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refProjectMarketingOrgan);
			this.refProjectClass.Attributes["datasource"] = "ProjectClassDTO";
			this.refProjectClass.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refProjectClass);
			this.AddControls(this.RefCbProject);
			this.chkProjectOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkProjectOption2);
			this.AddControls(this.refProject);
			// The Partner section has the most filters. After the marketing-organ reference come
			// references for "PartnerClass" (PartnerClassDTO), "Zone" (DistrictDTO),
			// "DistributeDept" (DepartmentDTO) and "DistributeEmp" (PersonDTO). Each has its own
			// 12px label and only the tip flag. Label17 captions the detail reference.
			this.chkPartnerOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkPartnerOption1);
			this.Label29.Font.Size = new FontUnit("12px");
			this.Label29.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label29);
			this.refPartnerMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refPartnerMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refPartnerMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refPartnerMarketingOrgan);
			this.Label8.Font.Size = new FontUnit("12px");
			this.Label8.Text = this.GetGlobalResourceObject("Privilege", "PartnerClass");
			this.AddControls(this.Label8);
			this.refPartnerClass.Attributes["datasource"] = "PartnerClassDTO";
			this.refPartnerClass.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refPartnerClass);
			this.Label9.Font.Size = new FontUnit("12px");
			this.Label9.Text = this.GetGlobalResourceObject("Privilege", "Zone");
			this.AddControls(this.Label9);
			this.refDistrict.Attributes["datasource"] = "DistrictDTO";
			this.refDistrict.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refDistrict);
			this.Label10.Font.Size = new FontUnit("12px");
			this.Label10.Text = this.GetGlobalResourceObject("Privilege", "DistributeDept");
			this.AddControls(this.Label10);
			this.refSaleDepartment.Attributes["datasource"] = "DepartmentDTO";
			this.refSaleDepartment.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refSaleDepartment);
			this.Label11.Font.Size = new FontUnit("12px");
			this.Label11.Text = this.GetGlobalResourceObject("Privilege", "DistributeEmp");
			this.AddControls(this.Label11);
			this.refSalePerson.Attributes["datasource"] = "PersonDTO";
			this.refSalePerson.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refSalePerson);
			this.AddControls(this.RefCbPartner);
			this.chkPartnerOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkPartnerOption2);
			this.Label17.Font.Size = new FontUnit("12px");
			this.Label17.Text = this.GetGlobalResourceObject("Privilege", "PartnerDetail");
			this.AddControls(this.Label17);
			this.AddControls(this.refPartner);
			// The Stock section filters by "StockClass" (InventoryClassDTO) and "DefaultStorage"
			// (WarehouseDTO). refVender and refBand set only the tip flag, with no datasource, and
			// the detail refStock gets no attributes.
			this.chkStockOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkStockOption1);
			this.Label30.Font.Size = new FontUnit("12px");
			this.Label30.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label30);
			this.refStockMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refStockMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refStockMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refStockMarketingOrgan);
			this.Label13.Font.Size = new FontUnit("12px");
			this.Label13.Text = this.GetGlobalResourceObject("Privilege", "StockClass");
			this.AddControls(this.Label13);
			this.refInventoryClass.Attributes["datasource"] = "InventoryClassDTO";
			this.refInventoryClass.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refInventoryClass);
			this.Label14.Font.Size = new FontUnit("12px");
			this.Label14.Text = this.GetGlobalResourceObject("Privilege", "DefaultStorage");
			this.AddControls(this.Label14);
			this.refDefaultWarehouse.Attributes["datasource"] = "WarehouseDTO";
			this.refDefaultWarehouse.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refDefaultWarehouse);
			this.Label19.Font.Size = new FontUnit("12px");
			this.Label19.Text = this.GetGlobalResourceObject("Privilege", "DefaultProvider");
			this.AddControls(this.Label19);
			this.refVender.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refVender);
			this.Label20.Font.Size = new FontUnit("12px");
			this.Label20.Text = this.GetGlobalResourceObject("Privilege", "Brand");
			this.AddControls(this.Label20);
			this.refBand.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refBand);
			this.AddControls(this.RefCbStock);
			this.chkStockOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkStockOption2);
			this.Label18.Font.Size = new FontUnit("12px");
			this.Label18.Text = this.GetGlobalResourceObject("Privilege", "InventoryDetail");
			this.AddControls(this.Label18);
			this.AddControls(this.refStock);
			// In the Store section, refStoreType gets no attributes. refDistrict1 reuses
			// DistrictDTO and the "Zone" key, as the Partner section does. Department and
			// master-person filters follow. refStore is one of the detail references given a
			// datasource (StoreDTO).
			this.chkStoreOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkStoreOption1);
			this.Label31.Font.Size = new FontUnit("12px");
			this.Label31.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label31);
			this.refStoreMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refStoreMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refStoreMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refStoreMarketingOrgan);
			this.Label35.Font.Size = new FontUnit("12px");
			this.Label35.Text = this.GetGlobalResourceObject("Privilege", "StoreType");
			this.AddControls(this.Label35);
			this.AddControls(this.refStoreType);
			this.Label2.Font.Size = new FontUnit("12px");
			this.Label2.Text = this.GetGlobalResourceObject("Privilege", "Zone");
			this.AddControls(this.Label2);
			this.refDistrict1.Attributes["datasource"] = "DistrictDTO";
			this.refDistrict1.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refDistrict1);
			this.Label32.Font.Size = new FontUnit("12px");
			this.Label32.Text = this.GetGlobalResourceObject("Privilege", "InDepartment");
			this.AddControls(this.Label32);
			this.refInDepartment.Attributes["datasource"] = "DepartmentDTO";
			this.refInDepartment.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refInDepartment);
			this.Label33.Font.Size = new FontUnit("12px");
			this.Label33.Text = this.GetGlobalResourceObject("Privilege", "MasterPerson");
			this.AddControls(this.Label33);
			this.refMasterPerson.Attributes["datasource"] = "PersonDTO";
			this.refMasterPerson.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refMasterPerson);
			this.AddControls(this.RefCbStore);
			this.chkStoreOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkStoreOption2);
			this.Label34.Font.Size = new FontUnit("12px");
			this.Label34.Text = this.GetGlobalResourceObject("Privilege", "StoreDetail");
			this.AddControls(this.Label34);
			this.refStore.Attributes["datasource"] = "StoreDTO";
			this.AddControls(this.refStore);
			// In the Member section, divRefMemberStore is registered just before refMemberStore.
			// refMemberStore, refMemberType and refMemberPartner set only the tip flag and no
			// datasource.
			this.chkMemberOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkMemberOption1);
			this.Label333.Font.Size = new FontUnit("12px");
			this.Label333.Text = this.GetGlobalResourceObject("Privilege", "Commom006");
			this.AddControls(this.Label333);
			this.refMemberMarketingOrgan.Attributes["datasource"] = "MarketingOrganDTO";
			this.refMemberMarketingOrgan.Attributes["havetipsonpopupwindow"] = "true";
			this.refMemberMarketingOrgan.Attributes["refpopdisplayincludestop"] = "true";
			this.AddControls(this.refMemberMarketingOrgan);
			this.AddControls(this.divRefMemberStore);
			this.Label355.Font.Size = new FontUnit("12px");
			this.Label355.Text = this.GetGlobalResourceObject("Privilege", "InitStore");
			this.AddControls(this.Label355);
			this.refMemberStore.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refMemberStore);
			this.Label36.Font.Size = new FontUnit("12px");
			this.Label36.Text = this.GetGlobalResourceObject("Privilege", "MemberType");
			this.AddControls(this.Label36);
			this.refMemberType.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refMemberType);
			this.Label37.Font.Size = new FontUnit("12px");
			this.Label37.Text = this.GetGlobalResourceObject("Privilege", "MemberPartner");
			this.AddControls(this.Label37);
			this.refMemberPartner.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refMemberPartner);
			this.AddControls(this.RefCbMember);
			this.chkMemberOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkMemberOption2);
			this.Label12.Font.Size = new FontUnit("12px");
			this.Label12.Text = this.GetGlobalResourceObject("Privilege", "MemberDetail");
			this.AddControls(this.Label12);
			this.AddControls(this.refMember);
			// refWageClass and refCPMCopartner are registered bare: no option check boxes, labels
			// or attributes are set for these two categories.
			this.AddControls(this.refWageClass);
			this.AddControls(this.refCPMCopartner);
			// The Process section has no marketing-organ reference and no "Commom006" label. Its
			// filters are default workshop department, default process team (ProcessTeamDTO),
			// default person and default provider. Only the department and provider references set
			// the tip flag.
			this.chkProcessOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkProcessOption1);
			this.Label38.Font.Size = new FontUnit("12px");
			this.Label38.Text = this.GetGlobalResourceObject("Privilege", "DefaultWorkShop");
			this.AddControls(this.Label38);
			this.refProcessDepartment.Attributes["datasource"] = "DepartmentDTO";
			this.refProcessDepartment.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refProcessDepartment);
			this.Label39.Font.Size = new FontUnit("12px");
			this.Label39.Text = this.GetGlobalResourceObject("Privilege", "DefaultProcessTeam");
			this.AddControls(this.Label39);
			this.refProcessProcessTeam.Attributes["datasource"] = "ProcessTeamDTO";
			this.AddControls(this.refProcessProcessTeam);
			this.Label15.Font.Size = new FontUnit("12px");
			this.Label15.Text = this.GetGlobalResourceObject("Privilege", "DefaultPerson");
			this.AddControls(this.Label15);
			this.refProcessPerson.Attributes["datasource"] = "PersonDTO";
			this.AddControls(this.refProcessPerson);
			this.Label40.Font.Size = new FontUnit("12px");
			this.Label40.Text = this.GetGlobalResourceObject("Privilege", "DefaultProvider");
			this.AddControls(this.Label40);
			this.refProcessVender.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refProcessVender);
			this.AddControls(this.RefCbProcess);
			this.chkProcessOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkProcessOption2);
			this.refProcess.Attributes["datasource"] = "ProcessDTO";
			this.AddControls(this.refProcess);
			// The ProcessTeam section keeps a single department filter. The detail refProcessTeam
			// uses the same ProcessTeamDTO data source as refProcessProcessTeam above.
			this.chkProcessTeamOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkProcessTeamOption1);
			this.Label45.Font.Size = new FontUnit("12px");
			this.Label45.Text = this.GetGlobalResourceObject("Privilege", "InDepartment");
			this.AddControls(this.Label45);
			this.refProcessTeamDepartment.Attributes["datasource"] = "DepartmentDTO";
			this.refProcessTeamDepartment.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refProcessTeamDepartment);
			this.AddControls(this.RefCbProcessTeam);
			this.chkProcessTeamOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkProcessTeamOption2);
			this.refProcessTeam.Attributes["datasource"] = "ProcessTeamDTO";
			this.AddControls(this.refProcessTeam);
			// The Equipment section filters by department. refEquipmentPerson follows it without a
			// caption label of its own. The detail reference gets the data source string
			// "EquipmentTO".
			this.chkEquipmentOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkEquipmentOption1);
			this.Label42.Font.Size = new FontUnit("12px");
			this.Label42.Text = this.GetGlobalResourceObject("Privilege", "InDepartment");
			this.AddControls(this.Label42);
			this.refEquipmentDepartment.Attributes["datasource"] = "DepartmentDTO";
			this.refEquipmentDepartment.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refEquipmentDepartment);
			this.refEquipmentPerson.Attributes["datasource"] = "PersonDTO";
			this.AddControls(this.refEquipmentPerson);
			this.AddControls(this.RefCbEquipment);
			this.chkEquipmentOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkEquipmentOption2);
			this.refEquipment.Attributes["datasource"] = "EquipmentTO";
			this.AddControls(this.refEquipment);
			// The WorkCenter section filters by work center class, department, an uncaptioned
			// person, default process team, and a second person captioned "DefaultPerson". Both
			// person references use PersonDTO.
			this.chkWorkCenterOption1.Text = this.GetGlobalResourceObject("Privilege", "OptionAuth");
			this.AddControls(this.chkWorkCenterOption1);
			this.Label4.Font.Size = new FontUnit("12px");
			this.Label4.Text = this.GetGlobalResourceObject("Privilege", "WorkCenterClass");
			this.AddControls(this.Label4);
			this.refWorkCenterClass.Attributes["datasource"] = "WorkCenterClassDTO";
			this.refWorkCenterClass.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refWorkCenterClass);
			this.Label43.Font.Size = new FontUnit("12px");
			this.Label43.Text = this.GetGlobalResourceObject("Privilege", "InDepartment");
			this.AddControls(this.Label43);
			this.refWorkCenterDepartment.Attributes["datasource"] = "DepartmentDTO";
			this.refWorkCenterDepartment.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refWorkCenterDepartment);
			this.refWorkCenterPerson.Attributes["datasource"] = "PersonDTO";
			this.AddControls(this.refWorkCenterPerson);
			this.Label6.Font.Size = new FontUnit("12px");
			this.Label6.Text = this.GetGlobalResourceObject("Privilege", "DefaultProcessTeam");
			this.AddControls(this.Label6);
			this.refWorkCenterProcessTeam.Attributes["datasource"] = "ProcessTeamDTO";
			this.AddControls(this.refWorkCenterProcessTeam);
			this.Label41.Font.Size = new FontUnit("12px");
			this.Label41.Text = this.GetGlobalResourceObject("Privilege", "DefaultPerson");
			this.AddControls(this.Label41);
			this.refWorkerCenterPerson2.Attributes["datasource"] = "PersonDTO";
			this.AddControls(this.refWorkerCenterPerson2);
			this.AddControls(this.RefCbWorkCenter);
			this.chkWorkCenterOption2.Text = this.GetGlobalResourceObject("Privilege", "DetailAuth");
			this.AddControls(this.chkWorkCenterOption2);
			this.refWorkCenter.Attributes["datasource"] = "WorkCenterDTO";
			this.AddControls(this.refWorkCenter);
            // Second button set: btnCopy is 106px wide and captioned "DataAuthCopy". Button7 and
            // Button reuse the same "Common" save and return keys as btnSave and Button2.
            this.btnCopy.AddStyle("width:106px;");
			this.btnCopy.Attributes["class"] = "btn_normal big";
			this.btnCopy.Value = this.GetGlobalResourceObject("Privilege", "DataAuthCopy");
			this.AddControls(this.btnCopy);
			this.Button7.Attributes["class"] = "btn_normal big";
			this.Button7.Value = this.GetGlobalResourceObject("Common", "CommonSave");
			this.AddControls(this.Button7);
			this.Button.Attributes["class"] = "btn_normal big";
			this.Button.Value = this.GetGlobalResourceObject("Common", "CommonReturn");
			this.AddControls(this.Button);
            // tdDocType and tdAccount each take 33% width, 66% together, which leaves 34% of the
            // row for anything else. divDocType, divAccount and divSubmitTask are each set to 100%
            // width.
            this.tdDocType.AddStyle("width:33%");
			this.AddControls(this.tdDocType);
            this.tdAccount.AddStyle("width:33%");
			this.AddControls(this.tdAccount);
            this.divDocType.AddStyle("width: 100%;");
			this.AddControls(this.divDocType);
			this.Label1.Font.Size = new FontUnit("12px");
			this.Label1.Text = this.GetGlobalResourceObject("Privilege", "DocType");
			this.AddControls(this.Label1);
			// refDocType uses DocTypeDTO with the tip flag. chkDocTypeOption gets no caption here,
			// unlike the Option1/Option2 check boxes.
			this.refDocType.Attributes["datasource"] = "DocTypeDTO";
			this.refDocType.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refDocType);
			this.AddControls(this.chkDocTypeOption);
            this.divAccount.AddStyle("width: 100%;");
			this.AddControls(this.divAccount);
			this.Label21.Font.Size = new FontUnit("12px");
			this.Label21.Text = this.GetGlobalResourceObject("Privilege", "AccountYear");
			this.AddControls(this.Label21);
			// rcbAccountYear is registered with nothing set. refAccount (AccountDTO, tip flag) is
			// captioned by Label5 with the "AccountDetail" key.
			this.AddControls(this.rcbAccountYear);
			this.Label5.Font.Size = new FontUnit("12px");
			this.Label5.Text = this.GetGlobalResourceObject("Privilege", "AccountDetail");
			this.AddControls(this.Label5);
			this.refAccount.Attributes["datasource"] = "AccountDTO";
			this.refAccount.Attributes["havetipsonpopupwindow"] = "true";
			this.AddControls(this.refAccount);
            // refSubmitTask gets no attributes. Button4 and Button5 form a third save/return pair
            // with the same class and "Common" captions as the other two sets.
            this.divSubmitTask.AddStyle("width: 100%;");
			this.AddControls(this.divSubmitTask);
			this.AddControls(this.refSubmitTask);
			this.Button4.Attributes["class"] = "btn_normal big";
			this.Button4.Value = this.GetGlobalResourceObject("Common", "CommonSave");
			this.AddControls(this.Button4);
			this.Button5.Attributes["class"] = "btn_normal big";
			this.Button5.Value = this.GetGlobalResourceObject("Common", "CommonReturn");
			this.AddControls(this.Button5);
			// The three download references are registered last, with no properties set in this
			// method.
			this.AddControls(this.refDownloadPartner);
			this.AddControls(this.refDownloadProject);
			this.AddControls(this.refDownloadDepartment);
		}
	}
}
