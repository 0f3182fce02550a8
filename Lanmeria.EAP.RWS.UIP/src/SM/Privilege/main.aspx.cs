/*
 * Declares the server-side state of an AjaxPro-enabled Web Forms page: a partial Main class
 * derived from PrivilegePageBase, holding its markup controls, its service handles and the values
 * it works with. The controls fall into groups by data kind, and most groups pair checkbox options
 * and reference boxes with a div container. Service handles and the logger come from field
 * initializers, so each Main instance gets its own set when it is constructed. Instance flags,
 * ids, tables and the function-enable collections start at their defaults or empty, while two
 * static strings are shared by every instance in the application domain.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Collections.Generic;
using System.Data;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.CacheBasic.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.Metadata;
using Ufida.T.EAP.DataStruct.Metadata.Data;
using Ufida.T.EAP.DataStruct.Metadata.SType;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Metadata.Interface;
using Ufida.T.EAP.MQ;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP_RWS;
using Ufida.T.EAP.UIP_RWS.Control;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebUtility;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.DTO;
using Ufida.T.SM.FunctionEnableSetting.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    [AjaxNamespace("Main")]
    public partial class Main : PrivilegePageBase
    {
        #region hadesn't Implement_Control
        /// <summary>
        /// Every control field here is readonly and has no initializer, so it can be assigned only
        /// in a constructor of Main and stays null otherwise.
        /// </summary>
        private readonly Label Label22;
        private readonly DropDownComboList DropDownComboList1;
        private readonly Label lblTitle;
        private readonly Label lblAuthName;
        private readonly TabStrip tabS1;
        private readonly MultiPage MultiPage1;
        private readonly Tab tab1;
        private readonly Tab tab2;
        private readonly Tab tab3;
        private readonly PageView PageView1;
        private readonly PageView PageView2;
        private readonly PageView PageView3;
        private readonly HtmlInputButton Button1;
        private readonly HtmlInputButton btnSave;
        private readonly HtmlInputButton Button2;


        /// <summary>
        /// One HtmlGenericControl container per data kind, named like the control groups that
        /// follow it.
        /// </summary>
        private readonly HtmlGenericControl divMarketingOrgan;
        private readonly HtmlGenericControl divDepartment;
        private readonly HtmlGenericControl divBankAccount;
        private readonly HtmlGenericControl divWarehouse;
        private readonly HtmlGenericControl divPerson;
        private readonly HtmlGenericControl divMaker;
        private readonly HtmlGenericControl divProject;
        private readonly HtmlGenericControl divPartner;
        private readonly HtmlGenericControl divInventory;
        private readonly HtmlGenericControl divStore;
        private readonly HtmlGenericControl divMember;
        private readonly HtmlGenericControl divWageClass;
        private readonly HtmlGenericControl divCPMCopartner;
        private readonly HtmlGenericControl divProcess;
        private readonly HtmlGenericControl divProcessTeam;
        private readonly HtmlGenericControl divEquipment;
        private readonly HtmlGenericControl divWorkCenter;
        /// <summary>
        /// From here the groups follow a repeated shape: an Option1 CheckBox, a Label, one or more
        /// MultiRefTextBox filters, a RefComboBox, an Option2 CheckBox and a final MultiRefTextBox
        /// for the items themselves.
        /// </summary>
        private readonly MultiRefTextBox refMarketingOrgan;
        private readonly CheckBox chkDepartmentOption1;
        private readonly Label Label23;
        private readonly MultiRefTextBox refDepartmentMarketingOrgan;
        private readonly RefComboBox RefCbDepartment;
        private readonly CheckBox chkDepartmentOption2;
        private readonly MultiRefTextBox refDepartment;
        private readonly CheckBox chkBankAccountOption1;
        private readonly Label Label27;
        private readonly MultiRefTextBox refBankAccountMarketingOrgan;
        private readonly RefComboBox RefCbBankAccount;
        private readonly CheckBox chkBankAccountOption2;
        private readonly MultiRefTextBox refBankAccount;
        private readonly CheckBox chkWarehouseOption1;
        private readonly Label Label25;
        private readonly MultiRefTextBox refWarehouseMarketingOrgan;
        private readonly RefComboBox RefCbWarehouse;
        private readonly CheckBox chkWarehouseOption2;
        private readonly MultiRefTextBox refWarehouse;
        /// <summary>
        /// HtmlInputHidden holds its value in a hidden form field, so the value travels to the
        /// browser and back with each post.
        /// </summary>
        private readonly HtmlInputHidden hiddenWareHouse;
        private readonly CheckBox chkEmployeeOption1;
        private readonly Label Label24;
        private readonly MultiRefTextBox refEmployeeMarketingOrgan;
        private readonly MultiRefTextBox refPersonDept;
        private readonly RefComboBox RefCbEmployee;
        private readonly CheckBox chkEmployeeOption2;
        private readonly MultiRefTextBox refEmployee;
        private readonly CheckBox chkBillerOption1;
        private readonly Label Label26;
        private readonly MultiRefTextBox refBillerMarketingOrgan;
        private readonly RefComboBox RefCbBiller;
        private readonly CheckBox chkBillerOption2;
        private readonly MultiRefTextBox refBiller;
        /// <summary>
        /// This group uses HtmlInputCheckBox, a plain HTML input, instead of the CheckBox control
        /// type used by the other groups.
        /// </summary>
        private readonly HtmlGenericControl divMakerVoucher;
        private readonly HtmlGenericControl divMakerDoc;
        private readonly HtmlGenericControl divMakerAuditDoc;
        private readonly HtmlInputCheckBox cbVoucher;
        private readonly HtmlInputCheckBox chkAuditVoucher;
        private readonly HtmlInputCheckBox cbDoc;
        private readonly HtmlInputCheckBox chkAuditDoc;
        private readonly CheckBox chkProjectOption1;
        private readonly Label Label28;
        private readonly MultiRefTextBox refProjectMarketingOrgan;
        private readonly MultiRefTextBox refProjectClass;
        private readonly RefComboBox RefCbProject;
        private readonly CheckBox chkProjectOption2;
        private readonly MultiRefTextBox refProject;
        private readonly CheckBox chkPartnerOption1;
        private readonly Label Label29;
        private readonly MultiRefTextBox refPartnerMarketingOrgan;
        private readonly Label Label8;
        private readonly MultiRefTextBox refPartnerClass;
        private readonly Label Label9;
        private readonly MultiRefTextBox refDistrict;
        private readonly Label Label10;
        private readonly MultiRefTextBox refSaleDepartment;
        private readonly Label Label11;
        private readonly MultiRefTextBox refSalePerson;
        private readonly RefComboBox RefCbPartner;
        private readonly CheckBox chkPartnerOption2;
        private readonly Label Label17;
        private readonly MultiRefTextBox refPartner;
        /// <summary>
        /// Three more reference boxes that sit outside the repeated group shape, with no checkbox
        /// or combo of their own.
        /// </summary>
        private readonly MultiRefTextBox refDownloadPartner;
        private readonly MultiRefTextBox refDownloadProject;
        private readonly MultiRefTextBox refDownloadDepartment;
        private readonly CheckBox chkStockOption1;
        private readonly Label Label30;
        private readonly MultiRefTextBox refStockMarketingOrgan;
        private readonly Label Label13;
        private readonly MultiRefTextBox refInventoryClass;
        private readonly Label Label14;
        private readonly MultiRefTextBox refDefaultWarehouse;
        private readonly Label Label19;
        private readonly MultiRefTextBox refVender;
        private readonly Label Label20;
        private readonly MultiRefTextBox refBand;
        private readonly RefComboBox RefCbStock;
        private readonly CheckBox chkStockOption2;
        private readonly Label Label18;
        private readonly MultiRefTextBox refStock;

        /// <summary>
        /// The store group keeps the usual shape, but refStoreType is a RefComboBox where most
        /// groups use a MultiRefTextBox for their filters.
        /// </summary>
        private readonly CheckBox chkStoreOption1;
        private readonly Label Label31;
        private readonly MultiRefTextBox refStoreMarketingOrgan;
        private readonly Label Label35;
        private readonly RefComboBox refStoreType;
        private readonly Label Label2;
        private readonly MultiRefTextBox refDistrict1;
        private readonly Label Label32;
        private readonly MultiRefTextBox refInDepartment;
        private readonly Label Label33;
        private readonly MultiRefTextBox refMasterPerson;
        private readonly RefComboBox RefCbStore;
        private readonly CheckBox chkStoreOption2;
        private readonly Label Label34;
        private readonly MultiRefTextBox refStore;

        /// <summary>
        /// The member group wraps one of its filters, refMemberStore, in its own div,
        /// divRefMemberStore.
        /// </summary>
        private readonly CheckBox chkMemberOption1;
        private readonly Label Label333;
        private readonly MultiRefTextBox refMemberMarketingOrgan;
        private readonly HtmlGenericControl divRefMemberStore;
        private readonly Label Label355;
        private readonly MultiRefTextBox refMemberStore;
        private readonly Label Label36;
        private readonly MultiRefTextBox refMemberType;
        private readonly Label Label37;
        private readonly MultiRefTextBox refMemberPartner;
        private readonly RefComboBox RefCbMember;
        private readonly CheckBox chkMemberOption2;

        private readonly Label Label12;
        private readonly MultiRefTextBox refMember;

        /// <summary>
        /// Each of these two kinds has only a single reference box in this class, with no option
        /// checkboxes or combo.
        /// </summary>
        private readonly MultiRefTextBox refWageClass;
        private readonly MultiRefTextBox refCPMCopartner;

        /// <summary>
        /// The process, process team, equipment and work center groups filter by department, team,
        /// person or vendor in place of the marketing organ filter used by the earlier groups.
        /// </summary>
        private readonly CheckBox chkProcessOption1;
        private readonly Label Label38;
        private readonly MultiRefTextBox refProcessDepartment;
        private readonly Label Label39;
        private readonly MultiRefTextBox refProcessProcessTeam;
        private readonly Label Label15;
        private readonly MultiRefTextBox refProcessPerson;
        private readonly Label Label40;
        private readonly MultiRefTextBox refProcessVender;
        private readonly RefComboBox RefCbProcess;
        private readonly CheckBox chkProcessOption2;
        private readonly MultiRefTextBox refProcess;
        private readonly CheckBox chkProcessTeamOption1;
        private readonly Label Label45;
        private readonly MultiRefTextBox refProcessTeamDepartment;
        private readonly RefComboBox RefCbProcessTeam;
        private readonly CheckBox chkProcessTeamOption2;
        private readonly MultiRefTextBox refProcessTeam;

        private readonly CheckBox chkEquipmentOption1;
        private readonly Label Label42;
        private readonly MultiRefTextBox refEquipmentDepartment;
        private readonly MultiRefTextBox refEquipmentPerson;
        private readonly RefComboBox RefCbEquipment;
        private readonly CheckBox chkEquipmentOption2;
        private readonly MultiRefTextBox refEquipment;
        private readonly CheckBox chkWorkCenterOption1;
        private readonly Label Label4;
        private readonly MultiRefTextBox refWorkCenterClass;
        private readonly Label Label43;
        private readonly MultiRefTextBox refWorkCenterDepartment;
        private readonly MultiRefTextBox refWorkCenterPerson;
        private readonly Label Label6;
        private readonly MultiRefTextBox refWorkCenterProcessTeam;
        private readonly Label Label41;
        private readonly MultiRefTextBox refWorkerCenterPerson2;
        private readonly RefComboBox RefCbWorkCenter;
        private readonly CheckBox chkWorkCenterOption2;
        private readonly MultiRefTextBox refWorkCenter;
        private readonly HtmlInputButton btnCopy;
        #endregion



        /// <summary>
        /// These controls sit outside the region but follow the same rule: they are readonly with
        /// no initializer.
        /// </summary>
        private readonly HtmlInputButton Button7;
        private readonly HtmlInputButton Button;
        private readonly HtmlTableCell tdDocType;
        private readonly HtmlTableCell tdAccount;
        private readonly HtmlGenericControl divDocType;
        private readonly Label Label1;
        private readonly MultiRefTextBox refDocType;
        private readonly CheckBox chkDocTypeOption;
        private readonly HtmlGenericControl divAccount;
        private readonly Label Label21;
        /// <summary>
        /// Unlike most reference controls here, the account-year picker is a RefComboBox, not a
        /// MultiRefTextBox.
        /// </summary>
        private readonly RefComboBox rcbAccountYear;
        private readonly Label Label5;
        private readonly MultiRefTextBox refAccount;
        private readonly HtmlGenericControl divSubmitTask;
        private readonly MultiRefTextBox refSubmitTask;
        private readonly HtmlInputButton Button4;
        private readonly HtmlInputButton Button5;
        /// <summary>
        /// Service handles for menus, function, field and row permissions, users, account options,
        /// function enabling and the operation log, from the service factory.
        /// </summary>
        private IMenuService ms = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMenuService;
        /// <summary>
        /// Each handle comes from its own getService() call. The as cast yields null instead of
        /// throwing when the returned object doesn't implement the interface, so code that uses a
        /// handle must cope with null. These initializers run every time a Main instance is
        /// constructed, before any constructor body.
        /// </summary>
        private IFunctionAuthService functionAuth = Ufida.T.EAP.Aop.ServiceFactory.getService() as IFunctionAuthService;
        private IHoldFunctionAuthService hoa = Ufida.T.EAP.Aop.ServiceFactory.getService() as IHoldFunctionAuthService;
        private IFieldAuthService fas = Ufida.T.EAP.Aop.ServiceFactory.getService() as IFieldAuthService;
        private IHoldRowAuthService hra = Ufida.T.EAP.Aop.ServiceFactory.getService() as IHoldRowAuthService;
        private IRowAuthService dacs = Ufida.T.EAP.Aop.ServiceFactory.getService() as IRowAuthService;
        private IAuthControlService rowAuth = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAuthControlService;
        private IUserService userSrv = Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserService;
        /// <summary>
        /// accInfo and acoption share the interface type but come from separate getService() calls,
        /// so each holds whatever its own call returned.
        /// </summary>
        private IAccountOptionService accInfo = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService;
        private IFunctionEnable ifun = Ufida.T.EAP.Aop.ServiceFactory.getService() as IFunctionEnable;
        private IAccountOptionService acoption = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService;
        private IOperationLogService oprtLog = Ufida.T.EAP.Aop.ServiceFactory.getService() as IOperationLogService;
        /// <summary>
        /// The logger is an instance field named Main, fetched again by each new instance instead
        /// of being held in a static.
        /// </summary>
        ILog log = LogManager.GetLogger("Main");
        #region 过程数据
        /// <summary>
        /// These bool flags start false until code sets them. Being protected or public, they can
        /// be read by classes derived from Main as well as by Main itself.
        /// </summary>
        protected bool isEnabledMarketingOrgan;
        protected bool isMultiAccountingOrgan;
        protected bool isEnableBaseInfoDownLoad;
        protected bool isNotBelongMarket;
        /// <summary>
        /// These two flags are public, so any code that holds the page can both read and overwrite
        /// them.
        /// </summary>
        public bool isFilterHeadQuartersData;
        public bool memberManagementMode;
        //
        protected bool isEnabledStore;
        protected bool isEnabledMember;
        /// <summary>
        /// innerTreeSelect is static, so all Main instances in the application domain share one
        /// value, and a value written for one instance is still there for the next.
        /// </summary>
        private static string innerTreeSelect;
        /// <summary>
        /// The id strings start null, so code that reads them before assignment must allow for
        /// null.
        /// </summary>
        protected string usId;
        protected string groupid;
        protected string userid;
        protected string requestId;
        protected string wageClassId;
        protected string CPMCopartnerId;


        /// <summary>
        /// The account-year rows, the table and the user info stay null until assigned.
        /// </summary>
        private DataRow[] drAccountYears;
        private DataTable authDataTable;
        private UserInfo userInfo;
        /// <summary>
        /// The dictionary starts empty for each instance. Adding a key that is already present
        /// throws, while assigning through the indexer replaces the old value.
        /// </summary>
        private Dictionary<string, string> FunctionEnable = new Dictionary<string, string>();
        /// <summary>
        /// The list starts empty for each instance and, unlike the dictionary, can hold the same
        /// string more than once.
        /// </summary>
        private IList<string> allFunctionEnableList = new List<string>();
        /// <summary>
        /// CheckBoxID is public and static, so any code can change it, and the change is seen by
        /// every instance.
        /// </summary>
        public static string CheckBoxID;
        #endregion
        /// <summary>
        /// The int fields start at 0, and _isProgramDossier is a string, so it starts null rather
        /// than false.
        /// </summary>
        protected int _unitClass;
        protected int _inventoryClass;
        protected string _isProgramDossier;
        protected int _bandParameter;
        /// <summary>
        /// isControlFieldAuth is an int rather than a bool, so it can hold more than two values and
        /// starts at 0.
        /// </summary>
        protected int isControlFieldAuth;
    }
}
