/*
 * Sets up a privilege-assignment page for one user or group, chosen by the request's Type and ID
 * values. Page_Load reads account options into flags and decides whether the target is a user or a
 * group from GetUser's result, storing the answer in userid and groupid. On the first request
 * only, it sets up tabs, labels and field-authority state, and for users also the data-authority
 * controls through SetArchAuth. On every request it then sets the reference controls in
 * InitReferenceCondition, which relies on groupid, isEnableBaseInfoDownLoad and the
 * marketing-organ flags set earlier. The AjaxPro methods let client script read session and
 * account-authority data and store row-authority ids in the session, and most of the account
 * methods refuse to work without a logged-in user.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.TPManagerCtrl;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.Web;
using Ufida.T.EAP.Data;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    public partial class Main : Lanmeria.EAP.RWS.UIP.App_Code.PrivilegePageBase
    {
        /// <summary>
        /// Reads and writes innerTreeSelect directly, with no checks.
        /// </summary>
        public string TreeSelect
        {
            get { return innerTreeSelect; }
            set { innerTreeSelect = value; }
        }

        /// <summary>
        /// Returns the session's TemplateName entry through ToString, so it expects that entry to
        /// be present in the session.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string GetTemplateNameList()
        {
            return Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["TemplateName"].ToString();
        }
        // 获取营销机构设置信息
        [AjaxPro.AjaxMethod]
        public bool GetIsEnabledMarketingOrgan()
        {
            // The object from ServiceFactory.getService is cast to IFunctionAuthService, and the
            // cast throws if it does not implement that interface; the result is handed straight
            // to client script.
            return ((IFunctionAuthService)ServiceFactory.getService()).IsSetupMarketOrgan();

        }
        [AjaxPro.AjaxMethod]
        public bool GetIsEnableBaseInfoDownLoad()
        {
            // Returns the flag that Page_Load sets from the IsEnableBaseInfoDownLoad account
            // value.
            return isEnableBaseInfoDownLoad;
        }

        public bool IsNotBelongMarket()
        {
            // True only when there is a UserInfo, both organs are set and their IDs differ as
            // text; for example, current 3 and belonging 1 give true, while any null gives false.
            UserInfo loginInfo = TPContext.Current.User as UserInfo;
            //处理是否可以做总部过滤
            if (loginInfo != null && loginInfo.CurrentMarketOrg != null && loginInfo.BelongMarketOrg != null && loginInfo.CurrentMarketOrg.ID.ToString() != loginInfo.BelongMarketOrg.ID.ToString())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the AjaxMethod members of Main can be
            // called from the page's script.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(Main));

            // userInfo is filled only when it is still null, and the direct cast throws if the
            // context user is not a UserInfo.
            if (userInfo == null)
            {
                this.userInfo = (UserInfo)TPContext.Current.User;
            }
            // For the Advanced version the listed archive sections are hidden, together with the
            // third page view and its tab.
            if (userInfo.VersionType == (int)VersionType.Advanced)
            {
                this.divDepartment.Visible = false;
                this.divPerson.Visible = false;
                this.divBankAccount.Visible = false;
                this.divStore.Visible = false;
                this.divProject.Visible = false;
                this.divInventory.Visible = false;
                this.divMarketingOrgan.Visible = false;
                this.PageView3.Visible = false;
                this.tab3.Visible = false;
            }

            // Request.Params looks in the query string, form, cookies and server variables, so
            // these values can come from any of them.
            string type = Request.Params["Type"];
            requestId = Request.Params["ID"];
            string type2 = Request.Params["Type2"];
            SetMemberManagementMode();
            SetIsHeadQuarters(requestId);
            //主签模式
            object IsMultiAccountingOrgan = accInfo.GetAccValue(typeof(string), "MultiAccountingOrgan");
            // Only the text "1" turns the option on, and any other value, "0" included, leaves it
            // off; the same rule applies to the download option below.
            isMultiAccountingOrgan = IsMultiAccountingOrgan.ToString() == "1" ? true : false;

            //基础数据下传模式
            object IsEnableBaseInfoDownLoad = accInfo.GetAccValue(typeof(string), "IsEnableBaseInfoDownLoad");
            isEnableBaseInfoDownLoad = IsEnableBaseInfoDownLoad.ToString() == "1" ? true : false;

            isNotBelongMarket = IsNotBelongMarket();
            try
            {
                // usId is the id that GetUser returns for requestId and is later used to tell
                // groups from users.
                usId = GetUser(requestId);

                // Both descriptor ids are looked up by DTO name before the user and group split,
                // so a failed lookup also skips that split.
                this.wageClassId = this.dacs.GetDTOInfoByName("WageClassDTO").Id;

                CPMCopartnerId = dacs.GetDTOInfoByName("CPMCopartnerDTO").Id;

                // A non-empty usId that differs from requestId, ignoring case, means requestId is
                // a user and usId is its group; for example, ID 25 with GetUser returning "7"
                // gives userid "25" and groupid "7". When the two ids are equal, neither field is
                // assigned here.
                if (!string.IsNullOrEmpty(usId) && !usId.Equals(requestId, StringComparison.CurrentCultureIgnoreCase))
                {
                    userid = requestId;
                    groupid = usId;
                }
                else if (string.IsNullOrEmpty(usId))
                {
                    // With no usId, the Type parameter alone decides whether requestId is filled
                    // into groupid or into userid.
                    if (type == "Group")
                    {
                        userid = string.Empty;
                        groupid = requestId;
                    }
                    else
                    {
                        userid = requestId;
                        groupid = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes to the page's exception handler and execution carries on, so the
                // code below can run with userid and groupid still unset.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }

            // On postbacks this whole block is skipped, and the controls keep the state they got
            // on the first request.
            if (!Page.IsPostBack)
            {
                try
                {
                    #region 默认
                    ResourceHelper_RWS.RegisterJSResource(this, new string[] { "Privilege" });

                    ControlVisibilityByVersion();

                    ControlVisibilityByFE();

                    ControlVisibilityBySpecial();

                    //处理授权目标
                    if (type == "Group")
                    {
                        // For a group target, the tabs at index 1 and 2 are disabled, so only the
                        // first tab can be used.
                        Ufida.T.EAP.WebControls.Tab No1 = this.tabS1.Tabs[1];
                        Ufida.T.EAP.WebControls.Tab No2 = this.tabS1.Tabs[2];
                        No1.Enabled = false;
                        No2.Enabled = false;

                        Ufida.T.EAP.Privilege.UserDTO group = new Ufida.T.EAP.Privilege.UserDTO();
                        group = this.jn.FindById(requestId);
                        lblAuthName.Text = group.Name.ToString();
                        // The title is the CurrAuthGroup resource text followed by a full-width
                        // colon, and the user branch builds its title the same way.
                        lblTitle.Text = ResourceHelper.GetResourceValue("Privilege", "CurrAuthGroup") + "：";
                    }
                    else
                    {
                        Ufida.T.EAP.Privilege.UserDTO authUser = new Ufida.T.EAP.Privilege.UserDTO();
                        authUser = this.jm.FindById(requestId);
                        //如果当前选择的用户的授权组是系统用户，不要给其授权，隐藏菜单页面和数据权限页面
                        if (String.Compare(usId, "16", true) == 0)
                        {
                            // Tabs 0 and 2 are disabled, so SelectedIndex moves the multipage to
                            // view 1 to keep the shown view on an enabled tab. The compare ignores
                            // case, and a null usId does not match.
                            tabS1.Tabs[0].Enabled = false;
                            tabS1.Tabs[2].Enabled = false;
                            this.MultiPage1.SelectedIndex = 1;
                        }
                        lblAuthName.Text = authUser.PersionName;
                        lblTitle.Text = ResourceHelper.GetResourceValue("Privilege", "CurrAuthUser") + "：";

                        // Only user targets get the year list, the relation combos and the
                        // checkbox script; group targets never reach SetArchAuth.
                        SetArchAuth(requestId);
                    }

                    // SetClassState throws SessionException when the user is not logged in, and
                    // the catch below passes that on.
                    this.SetClassState();

                    // Field authority is checked against the group id when there is one, and
                    // otherwise against the requested id itself.
                    if (usId == "" || usId == null)
                    {
                        SetFieldAuthControl(requestId);
                    }
                    else
                    {
                        SetFieldAuthControl(usId);
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Errors on the first request leave Page_Load here instead of going to the
                    // page handler used above.
                    throw ex;
                }
            }
            // Runs on every request, so the reference attributes and filters are set again on
            // postbacks too.
            InitReferenceCondition();
        }

        private void SetClassState()
        {
            // Each class setting becomes 1 or 0, while the program-dossier value is kept as the
            // text of the account entry.
            this._inventoryClass = accInfo.IsClassByProduct("IsInventoryClass") ? 1 : 0;
            this._isProgramDossier = accInfo.GetAccountInfo("IsProgramDossier").Value.ToString();
            this._unitClass = accInfo.IsClassByUnit("IsPartnerClass") ? 1 : 0;

            // The login check comes after the account reads, so a logged-out session still runs
            // them before SessionException is thrown.
            if(!((UserInfo)TPContext.Current.User).IsLogin)
            {
                throw new SessionException();
            }
        }
        [AjaxPro.AjaxMethod]
        //保存从RBCS中返回的行权数据
        public void AddIDsToSession(string key,string ids)
        {
            // A null, empty or whitespace key is ignored, and a repeated key overwrites the stored
            // ids; for example, key "Stock" is stored as "rowauth_Stock".
            if (string.IsNullOrWhiteSpace(key))
            { return; }
            
            string newKey = "rowauth_" + key;

            TPContext.Current.Session[newKey] = ids;

        }

        /// <summary>
        /// Removes menu codes from the given list in place and returns the same list. Removing a
        /// code that is not in the list does nothing, and for a List&lt;string&gt; only the first
        /// matching entry is removed.
        /// </summary>
        private IList<string> SysParameter(IList<string> menuList)
        {
            if (!accInfo.IsClassByProduct("IsInventoryClass"))
            {
                menuList.Remove("AA1081");
            }

            if (!accInfo.IsClassByUnit("IsPartnerClass"))
            {
                menuList.Remove("AA1080");
            }

            if (!accInfo.IsCargoManagement("IsInvLocationManage"))
            {
                menuList.Remove("AA1024");
                menuList.Remove("ST9041");
                menuList.Remove("ST9042");
                menuList.Remove("ST3005");
                menuList.Remove("ST1035");
            }

            // 质检期管理
            if (!accInfo.IsHasProtectQualityPeriod("IsQualityPeriodManage"))
            {
                menuList.Remove("ST3004");
                menuList.Remove("PRT1012");
            }
            return menuList;
        }

        private void SetFieldAuthControl(string userId)
        {
            // The flag is only ever set to 1 here and never set back, so a check that fails leaves
            // whatever value the field already had.
            if (this.dacs.IsControlFieldAuth(userId))
            {
                this.isControlFieldAuth = 1;
            }
        }

        /// <summary>
        /// 初始化引用信息
        /// </summary>
        private void InitReferenceCondition()
        {
            //部门级次过滤
            refDepartment.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            // The tree references below share the RootNodeMode return mode and parent-and-child
            // auto-selection; only refAccount uses AllNodeMode.
            refDepartment.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            //业务员级次过滤
            refEmployee.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refEmployee.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            //仓库级次过滤
            refWarehouse.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refWarehouse.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            // The warehouse reference page gets groupid as userId, so a user with no group gets an
            // empty userId value.
            refWarehouse.RefPage = "SM/Privilege/RefPage/GridRefPage.aspx?userId=" + groupid;

            //出单员级次过滤
            refBiller.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refBiller.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refBiller.Attributes["refDisplayMode"] = "Tree";

            //银行账号级次过滤
            refBankAccount.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refBankAccount.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            //项目级次过滤
            refProject.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refProject.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            //往来单位级次过滤
            refPartnerClass.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refPartnerClass.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refPartnerClass.Attributes["refDisplayMode"] = "Tree";

            //地区级次过滤
            refDistrict.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refDistrict.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refDistrict.Attributes["refDisplayMode"] = "Tree";

            //地区级次1过滤
            refDistrict1.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refDistrict1.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refDistrict1.Attributes["refDisplayMode"] = "Tree";

            //销售部门
            refSaleDepartment.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refSaleDepartment.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            //销售人员
            refSalePerson.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refSalePerson.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            //存货分类
            refInventoryClass.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refInventoryClass.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refInventoryClass.Attributes["refDisplayMode"] = "Tree";

            //主供应商
            refDefaultWarehouse.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refDefaultWarehouse.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            //惯用供应商
            refVender.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refVender.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refVender.Attributes["refDataSourceSql"] = "select [ID],[code],[Name]  from aa_partner where partnerType<>'211'";
            refVender.Attributes["refDisplayMode"] = "Tree";

            //加工委外商
            refProcessVender.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refProcessVender.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refProcessVender.Attributes["refDataSourceSql"] = "select [ID],[code],[Name]  from aa_partner where partnerType<>'211'";
            refProcessVender.Attributes["refDisplayMode"] = "Tree";

            //档位
            refBand.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refBand.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refBand.Attributes["refDisplayMode"] = "Tree";
            // The band list's data source is the SQL text returned by GetControlEnumSql for an
            // empty argument.
            refBand.Attributes["refDataSourceSql"] = hra.GetControlEnumSql("");

            //单据类型
            refDocType.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refDocType.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";

            // refAccount returns every selected node rather than only the root ones.
            refAccount.Attributes["TreeReturnValueMode"] = "AllNodeMode";
            refAccount.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            //获取授权用户编码

            object idMarketingOrgan = ((Ufida.T.EAP.Privilege.DTO.UserDTO)jm.FindById(requestId)).IdMarketingOrgan;
            // Each filter holds two conditions separated by a colon. With organ 5, for example,
            // the department filter is "idMarketingOrgan = 5:idMarketingOrgan = 5", the project
            // filter is "1=1:idMarketingOrgan = 5", and refStockMarketingOrgan gets "id in(1,5)".
            if (isEnabledMarketingOrgan && isFilterHeadQuartersData)
            {
                //部门
                string whereByDepartment = @"idMarketingOrgan = {0}:idMarketingOrgan = {1}";
                whereByDepartment = string.Format(whereByDepartment, idMarketingOrgan, idMarketingOrgan);
                //项目
                string whereByProject = @"1=1:idMarketingOrgan = {0}";
                whereByProject = string.Format(whereByProject, idMarketingOrgan);

                //仓库、货位
                string whereByStock = @"idMarketingOrgan in(1,{0}):idMarketingOrgan in(1,{0})";
                whereByStock = string.Format(whereByStock, idMarketingOrgan);
                //银行账号
                string whereByBankAccoout = @"idMarketingOrgan = {0}";
                whereByBankAccoout = string.Format(whereByBankAccoout, idMarketingOrgan);

                refDepartment.RefWhere = whereByDepartment;
                refBankAccount.RefWhere = whereByBankAccoout;
                // The warehouse, biller and store references use the same single-condition filter
                // as the bank account.
                refWarehouse.RefWhere = whereByBankAccoout;
                refEmployee.RefWhere = whereByDepartment;
                refBiller.RefWhere = whereByBankAccoout;
                refProject.RefWhere = whereByProject;
                refPartner.RefWhere = whereByDepartment;
                refStock.RefWhere = whereByStock;
                refStore.RefWhere = whereByBankAccoout;
                refStockMarketingOrgan.RefWhere = string.Format("id in(1,{0})", idMarketingOrgan);
            }
            // The filter is built in two steps: the organ id is joined in as text first, and
            // string.Format then puts the table name into {0} for each reference. With organ 5,
            // for example, the partner filter ends with "from AA_PartnerEntity where
            // idMarketingOrgan=5 and idHeadQuarterEntity is not null and
            // idHeadQuarterEntity!=Id)".
            if (isEnableBaseInfoDownLoad && isEnabledMarketingOrgan)
            {
                //null处理
                string WhereNotDown = "idMarketingOrgan = 1:";        //排除掉本机构是原始机构的，例如门店
                //非总部机构，囊括本机构是原始机构的
                if (idMarketingOrgan == null || idMarketingOrgan.ToString() == "1")
                {
                    // A null organ or organ "1" uses the subquery with no organ condition.
                    WhereNotDown += @" id in (select distinct idHeadQuarterEntity from {0} where idHeadQuarterEntity is not null and idHeadQuarterEntity!=Id)";
                }

                //总部机构，囊括总部相关下传后的数据(相当于总部->非总部的上传)
                else
                {
                    WhereNotDown += @" id in (select distinct idHeadQuarterEntity from {0} where idMarketingOrgan=" + idMarketingOrgan + " and idHeadQuarterEntity is not null and idHeadQuarterEntity!=Id)";
                }
                refDownloadPartner.RefWhere = string.Format(WhereNotDown, "AA_PartnerEntity");
                refDownloadProject.RefWhere = string.Format(WhereNotDown, "AA_Project");
                refDownloadDepartment.RefWhere = string.Format(WhereNotDown, "AA_Department");
            }
            //会员管理引用
            refMemberStore.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refMemberStore.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            // The member store, member type and member partner lists get their data from fixed
            // SQL, set here as reference attributes.
            refMemberStore.Attributes["refDataSourceSql"] = "select [ID],[code],[Name]  from AA_DR_Store ";
            refMemberStore.Attributes["refDisplayMode"] = "Tree";

            //会员类型
            refMemberType.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refMemberType.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refMemberType.Attributes["refDataSourceSql"] = "select [ID],[code],[Name]  from AA_DR_MemberType where issystem=0 ";
            refMemberType.Attributes["refDisplayMode"] = "Tree";

            //会员往来单位
            refMemberPartner.Attributes["TreeReturnValueMode"] = "RootNodeMode";
            refMemberPartner.Attributes["TreeUIAutoSelectMode"] = "AutoSelectParentAndChild";
            refMemberPartner.Attributes["refDataSourceSql"] = "select [ID],[code],[Name]  from aa_partner where partnerType<>'226' and disabled=0";//226标准会员
            refMemberPartner.Attributes["refDisplayMode"] = "Tree";

        }

        private void InitRefCbCondition(string RequestId)
        {
            string classEntityId = string.Empty;
            int v = 0;
            // The store-type combo gets three items: a blank "0" first, then the two store kinds,
            // and the blank is selected by default.
            List<Ufida.T.EAP.Domains.EnumItem> items = new List<Ufida.T.EAP.Domains.EnumItem>();
            Ufida.T.EAP.Domains.EnumItem item = new Ufida.T.EAP.Domains.EnumItem();
            item.Id = "0";
            item.Name = string.Empty;
           
            items.Add(item);
            item = new Ufida.T.EAP.Domains.EnumItem();
            item.Id = "1612";
            item.Name = "自营店";
            items.Add(item);
            item = new Ufida.T.EAP.Domains.EnumItem();
            item.Id = "1613";
            item.Name = "专柜";
            items.Add(item);
            refStoreType.EnumItems = items;
            refStoreType.Value = "0";
            refStoreType.Text = string.Empty;

            classEntityId = "2002";
            // For each class entity id, the control type for RequestId is read and applied by
            // SetCBRelation to the matching combo box.
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbProcess);

            classEntityId = "2005";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbWorkCenter);

            classEntityId = "2003";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbProcessTeam);

            classEntityId = "2001";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbEquipment);

            classEntityId = "75";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbPartner);

            classEntityId = "251";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbProject);

            classEntityId = "241";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbStock);

            // 门店的取出来和权限的有出入，其类型为标题
            classEntityId = "601";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbStore);

            // 新加门店会员
            classEntityId = "607";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbMember);

            //在后面加入员工
            classEntityId = "96";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbEmployee);
            // When marketing organs are off, the function returns here, and the department,
            // warehouse, biller and bank account combos keep whatever they had.
            if (!isEnabledMarketingOrgan)
            {
                return;
            }

            classEntityId = "240";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbDepartment);

            classEntityId = "78";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbWarehouse);

            classEntityId = "551";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbBiller);

            classEntityId = "94";
            v = this.dacs.GetDataContorlType(classEntityId, RequestId);
            SetCBRelation(v, RefCbBankAccount);

        }

        private void SetCBRelation(int v, Ufida.T.EAP.WebControls.RefComboBox box)
        {
            // The items are always blank "0", "或" 4 and "且" 5, in that order, and Value and Text
            // change only when v equals one of these ids. For example, v 5 selects "5" with the
            // text "且", while v 3 leaves the box's earlier selection.
            List<Ufida.T.EAP.Domains.EnumItem> items = new List<Ufida.T.EAP.Domains.EnumItem>();
            Ufida.T.EAP.Domains.EnumItem item = new Ufida.T.EAP.Domains.EnumItem();
            item.Id = "0";
            item.Name = string.Empty;

            items.Add(item);
            if (v == 0)
            {
                box.Value = item.Id;
                box.Text = item.Name;
            }

            item = new Ufida.T.EAP.Domains.EnumItem();
            item.Id = "4";
            item.Name = "或";
            items.Add(item);
            if (v == 4)
            {
                box.Value = item.Id;
                box.Text = item.Name;

            }

            item = new Ufida.T.EAP.Domains.EnumItem();
            item.Id = "5";
            item.Name = "且";
            items.Add(item);
            if (v == 5)
            {
                box.Value = item.Id;
                box.Text = item.Name;
            }

            // The item list is assigned last, after any selection has been made.
            box.EnumItems = items;
        }

        private void SetArchAuth(string RequestId)
        {
            Ufida.T.SM.PeriodSetting.Interface.IPeriodService preiodService = ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;
            // The years are sorted by currentyear in descending order, so the first row added, the
            // latest year, becomes the selected value. An empty result leaves the combo with no
            // selection.
            drAccountYears = preiodService.GetYears().DataTable.Select("", "currentyear desc");
            rcbAccountYear.EnumItems = new List<Ufida.T.EAP.Domains.EnumItem>();
            rcbAccountYear.EnumName = "periodEnumItem";
            foreach (DataRow row in drAccountYears)
            {
                Ufida.T.EAP.Domains.EnumItem item = new Ufida.T.EAP.Domains.EnumItem();
                item.Id = row["currentyear"].ToString();
                item.Name = row["currentyear"].ToString();
                rcbAccountYear.EnumItems.Add(item);

                if (rcbAccountYear.EnumItems.Count == 1)
                {
                    this.rcbAccountYear.Value = item.Id;
                    this.rcbAccountYear.Text = item.Name;
                }
            }
            // The relation combos are filled before the authority tables are read, and the code
            // below does not depend on them.
            InitRefCbCondition(RequestId);
            StringBuilder strDisabledButtons = new StringBuilder();
            DataTable dtButtonsMod = new DataTable();
            AuthParaDTO[] authParas = SetRTBId();
            DataTable hxd = new DataTable();
            DataTable dtMakerFunctionAuth = new DataTable();
            DataTable dtDocTypeFunctionAuth = new DataTable();

            try
            {
                // All three tables are fetched inside one try block, and any failure is thrown
                // again as a new Exception that keeps only the message.
                hxd = this.hra.FindRowAuth(RequestId, authParas).DataTable;
                dtMakerFunctionAuth = this.dacs.FindTable(RequestId, "551").DataTable;
                dtDocTypeFunctionAuth = this.dacs.FindTable(RequestId, "233").DataTable;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            // SetArchCheck returns the text that is passed to the client-side SetInitCheckBox
            // call, where it sits inside single quotes in the script written to Label22.
            strDisabledButtons = SetArchCheck(hxd);
            SetMakerFunctionAuth(dtMakerFunctionAuth);
            SetDocTypeFunctionAuth(dtDocTypeFunctionAuth);

            this.Label22.Text = "<script language='javascript'>SetInitCheckBox('" + strDisabledButtons.ToString() + "')</script>";
        }


        /// <summary>
        /// 根据年份取科目的行权限表
        /// </summary>
        /// <param name="year"></param>
        [AjaxPro.AjaxMethod]
        public UFTable GetAccountByYear(string userId, int year)
        {

            // Without a logged-in user this throws SessionException before any lookup.
            if (!((UserInfo)TPContext.Current.User).IsLogin)
            {
                throw new SessionException();
            }
            // A single parameter is sent, with the year's text in Tag, so the result covers only
            // that year's account rows.
            AuthParaDTO[] authParas = new AuthParaDTO[1];  //科目非project 档案，是基于年份的档案
            AuthParaDTO authPara = new AuthParaDTO();  //科目行权信息


            authPara.Id = "224"; // 取到科目档案行权信息
            authPara.AuthArchivesEnum = ArchivesEnum.AccListWithYear;
            authPara.Tag = year.ToString();  // 年份

            authParas[0] = authPara;
            return hra.FindRowAuth(userId, authParas);  //取到年份对应的科目权限
        }
        [AjaxPro.AjaxMethod]
        public   bool IsHasAccountAuth(string userId)
        {

            if (!((UserInfo)TPContext.Current.User).IsLogin)
            {
                throw new SessionException();
            }
            // A blank userId uses the IsFullAuth overload without a user id, and a non-blank one
            // must be an integer, since int.Parse throws FormatException otherwise. In both cases
            // the result is true only when the returned collection is empty.
            if (string.IsNullOrWhiteSpace(userId))
            {
                return this.hra.IsFullAuth(new string[] { "224" }).Count == 0 ? true : false;
            }
            else
            {
                return this.hra.IsFullAuth(int.Parse(userId), new string[] { "224" }).Count == 0 ? true : false;
            }
        }
        [AjaxPro.AjaxMethod]
        public bool IsHasOtherYearAccountAuth(string userId,string year)
        {

            if (!((UserInfo)TPContext.Current.User).IsLogin)
            {
                throw new SessionException();
            }
            // The only work here is the login check, after which the call is passed to hra.
            return this.hra.IsHasOtherYearAccountAuth(userId, year);
        }

        private void SetMakerFunctionAuth(DataTable makerDataAuth)
        {

            // Rows with dataauthtype 2 set the maker checkboxes: controltype "2" sets cbVoucher
            // and any other value sets cbDoc. If several rows match, the last one wins.
            foreach (DataRow row in makerDataAuth.Select("dataauthtype=2"))
            {
                if (row["controltype"].ToString() == "2")
                {
                    // Convert.ToBoolean on a string accepts only "True" or "False", ignoring case,
                    // and throws FormatException on text such as "1".
                    cbVoucher.Checked = Convert.ToBoolean(row["iscontrol"].ToString());
                }
                else
                {
                    cbDoc.Checked = Convert.ToBoolean(row["iscontrol"].ToString());
                }
            }

            // Rows with dataauthtype 3 set the audit checkboxes in the same way, and rows of any
            // other type are ignored.
            foreach (DataRow row in makerDataAuth.Select("dataauthtype=3"))
            {
                if (row["controltype"].ToString() == "2")
                {
                    chkAuditVoucher.Checked = Convert.ToBoolean(row["iscontrol"].ToString());
                }
                else
                {
                    chkAuditDoc.Checked = Convert.ToBoolean(row["iscontrol"].ToString());
                }
            }
        }

        private void SetDocTypeFunctionAuth(DataTable makerDataAuth)
        {
            // Only rows with dataauthtype 8 and controltype "6" affect the checkbox, and every
            // other row is ignored.
            foreach (DataRow row in makerDataAuth.Select("dataauthtype=8"))
            {
                if (row["controltype"].ToString() == "6")
                {
                    chkDocTypeOption.Checked = Convert.ToBoolean(row["iscontrol"].ToString());
                }
            }
        }
    }
}
