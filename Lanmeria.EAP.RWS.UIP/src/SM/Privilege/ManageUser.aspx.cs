/*
 * Serves a page for creating or editing a login user. On the first request it fills the group
 * drop-down and, when a UserID is given with Action=Modify, loads that user into the form. On the
 * save postback it validates the input, builds a UserDTO from the controls and creates or updates
 * it through the user service. Group id "5", which the code's own comments call the account-set
 * maintainer group, has special rules: its members skip the online and in-use checks, and its last
 * member cannot be moved out. Results reach the browser as startup scripts, and AjaxPro methods
 * let client script check account names and the session.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.UIP.Common.ImportExport;
using Lanmeria.EAP.RWS.UIP.CommonCenter;
using Lanmeria.EAP.RWS.UIP.Statement;
using Lanmeria.EAP.RWS.UIP.VoucherTemplate;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.TP.Interface;
using ICSharpCode.SharpZipLib.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using Ufida.T.Base.DTOs;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.AopBase;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.ErrorInfo;
using Ufida.T.SM.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.AA.Interface;
using Ufida.T.TUFO.FormReport.DTO;
using Account = Ufida.T.EAP.Privilege.DTO.Account;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.Login.Interface;
using Ufida.T.SM.UIP;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.MessageCenter.AuxiliaryObject;






namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    /// <summary>
    /// The AjaxPro namespace is the name client script uses to call the [AjaxMethod] members once
    /// Page_Load has registered this type.
    /// </summary>
    [AjaxPro.AjaxNamespace("ManageUser")]
    public class ManageUser : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        /// <summary>
        /// The service references are resolved through ServiceFactory when each page instance is
        /// constructed, and each is cast to the interface it is used as. us handles user lookups,
        /// creation and updates. gs handles groups and their members. accountService handles
        /// account-set data and user-name syncing. oprtLog writes the operation log.
        /// </summary>
        IUserService us = (IUserService)ServiceFactory.getService();
        IGroupService gs = (IGroupService)ServiceFactory.getService();
        IAccount accountService = (IAccount)ServiceFactory.getService();
        ILogin loginService = (ILogin)ServiceFactory.getService();
        IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();
        /// <summary>
        /// Receives the user loaded in SetUserInfo on the first request. It is a per-instance
        /// field, so a later postback does not see it.
        /// </summary>
        UserDTO udto = new UserDTO();
        /// <summary>
        /// Backing field for the public Udto property.
        /// </summary>
        UserDTO innerUdto = new UserDTO();
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label2;
        private readonly Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblAccount;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbUserNum;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.CustomValidator cvOnlyOneUser;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.CustomValidator CustomValidator1;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label1;
        private readonly Ufida.T.EAP.WebControls.RefTextBox tbUser;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblUserGroup;
        private readonly Ufida.T.EAP.WebControls.RefComboBox rcbGroup;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblPassword;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbPassword;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblPassword2;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbConfirmPassword;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblUserEsnAccount;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblMemo;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbMemo;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox cbStop;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnConfirm;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnCancel;

        /// <summary>
        /// Sets localized texts and 12px fonts on the controls built in the constructor, then hands
        /// each one to AddControls. A control must be built in the constructor before it can be
        /// configured here.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(Label2);
            AddControls(DropDownComboList1);

            lblAccount.Text = GetGlobalResourceObject("Privilege", "UserAccount");
            lblAccount.Font.Size = new FontUnit("12px");
            AddControls(lblAccount);
            AddControls(tbUserNum);
            AddControls(RequiredFieldValidator2);
            Label1.Font.Size = new FontUnit("12px");
            Label1.Text = GetGlobalResourceObject("Privilege", "UserName");
            AddControls(Label1);
            // The datasource attribute is rendered on the person reference box and holds the
            // person DTO name.
            tbUser.Attributes["datasource"] = "PersonDTO";
            AddControls(tbUser);
            lblUserGroup.Text = GetGlobalResourceObject("Privilege", "BelongtoGroup");
            lblUserGroup.Font.Size = new FontUnit("12px");
            AddControls(lblUserGroup);
            AddControls(rcbGroup);
            lblPassword.Text = GetGlobalResourceObject("Privilege", "Password");
            lblPassword.Font.Size = new FontUnit("12px");
            AddControls(lblPassword);
            AddControls(tbPassword);
            lblPassword2.Text = GetGlobalResourceObject("Privilege", "ConfirmPW");
            lblPassword2.Font.Size = new FontUnit("12px");
            AddControls(lblPassword2);
            AddControls(tbConfirmPassword);
            lblUserEsnAccount.Font.Size = new FontUnit("12px");
            lblUserEsnAccount.Text = GetGlobalResourceObject("Privilege", "EsnUserAccount");
            AddControls(lblUserEsnAccount);
            lblMemo.Text = GetGlobalResourceObject("Privilege", "Reserved");
            lblMemo.Font.Size = new FontUnit("12px");
            AddControls(lblMemo);
            AddControls(tbMemo);
            cbStop.Font.Size = new FontUnit("12px");

            cbStop.Text = GetGlobalResourceObject("Privilege", "Disable");

            AddControls(cbStop);
            btnConfirm.Text = GetGlobalResourceObject("Common", "CommonSave");
            btnConfirm.ToolTip = GetGlobalResourceObject("Common", "CommonSave");
            btnConfirm.Font.Size = new FontUnit("12px");
            AddControls(btnConfirm);
            btnCancel.Attributes["class"] = "btn_normal";
            btnCancel.Value = GetGlobalResourceObject("Common", "CommonExit");
            AddControls(btnCancel);

        }
        /// <summary>
        /// Publishes localized strings as ReplaceTextResult entries so the page can swap its
        /// placeholder ids for resource text. The theme name is added under the ThemeName id. The
        /// base call runs last, after all results are added.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.Privilege.Text_Tips",
                Text = GetGlobalResourceObject("Privilege", "Text_Tips")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.Privilege.SaveSuccess",
                Text = GetGlobalResourceObject("Privilege", "SaveSuccess")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "ThemeName",
                Text = ThemeName
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.Common.CommonIsError",
                Text = GetGlobalResourceObject("Common", "CommonIsError")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.Privilege.UserNameLength",
                Text = GetGlobalResourceObject("Privilege", "UserNameLength")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.Privilege.DemoLengthLonger",
                Text = GetGlobalResourceObject("Privilege", "DemoLengthLonger")
            });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Exposes innerUdto. No method shown here reads it or assigns to it.
        /// </summary>
        public UserDTO Udto
        {
            get
            {
                return innerUdto;
            }
            set
            {
                innerUdto = value;
            }
        }
        /// <summary>
        /// 编码
        /// </summary>
        private string EmployeeCode
        {
            get
            {
                // Falls back to the posted "Code" form field until a value is assigned. If the
                // field is missing, ToString on null throws.
                if (innerEmployeeCode == null)
                {
                    return Request.Form["Code"].ToString();
                }
                else
                {
                    return innerEmployeeCode;
                }
            }
            set { innerEmployeeCode = value; }
        }
        /// <summary>
        /// 名称
        /// </summary>
        private string EmployeeName
        {
            // Uses the same fallback as EmployeeCode, with the "Name" form field. Page_Load
            // assigns tbUser.Text to the backing field on every request, so the fallback is
            // reached only when that text is null.
            get
            {
                if (innerEmployeeName == null)
                {
                    return Request.Form["Name"].ToString();
                }
                else
                {
                    return innerEmployeeName;
                }
            }
            set { innerEmployeeName = value; }
        }
        /// <summary>
        /// ID
        /// </summary>
        private string EmployeeID
        {
            // Falls back to the posted "Id" form field until SetUserInfo assigns the person id.
            get
            {
                if (innerEmployeeID == null)
                {
                    return Request.Form["Id"].ToString();
                }
                else
                {
                    return innerEmployeeID;
                }
            }
            set { innerEmployeeID = value; }
        }
        /// <summary>
        /// Holds the stored password of the user being edited. SetUserInfo and Save set it, and
        /// GetUserDTO and Save compare it with the typed password to decide whether a new one must
        /// be encrypted.
        /// </summary>
        private string UserPassword
        {
            get
            {
                return innerUserPassword;
            }
            set { innerUserPassword = value; }
        }
        private string GroupID
        {
            get
            {
                // A missing group is reported as the "Blank" sentinel, the id of the
                // independent-user item. The getter also stores it, so later reads agree. Because
                // a page instance serves one request, on a postback this holds "Blank" unless Save
                // assigns the user's current group first.
                if (innerGroupID == null)
                {
                    return innerGroupID = "Blank";
                }
                else
                {
                    return innerGroupID;
                }
            }
            set { innerGroupID = value; }
        }
        private string innerEmployeeCode;
        private string innerEmployeeName;
        private string innerEmployeeID;
        private string innerUserPassword;
        private string innerGroupID;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type with AjaxPro on every request so that CheckOnly,
            // CheckSessionTimeout and IsCreateAccountManager can be called from script.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(ManageUser));
            innerEmployeeName = tbUser.Text;
            string[] resources = { "Privilege" };
            ResourceHelper_RWS.RegisterJSResource(this, resources);
            try
            {
                // The form is filled only on the first request. Postbacks keep the values the user
                // typed, which Save then reads.
                if (!this.Page.IsPostBack)
                {
                    SetBtnConfirmStyle();
                    // The group list must be filled before SetUserInfo, because SetUserInfo
                    // searches rcbGroup.EnumItems for the user's group.
                    SetGroupDataSource();
                    // The empty-string checks short-circuit, so Action is read only when a UserID
                    // is present. Action must then be present, because ToString is called on it.
                    if (Request["UserID"] != null && Request["UserID"] != "" && Request.Params["Action"].ToString() == "Modify")
                    {
                        SetUserInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling the form is handed to the exception handler chosen for
                // that exception type, and the page keeps loading.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
            SetControlState();
            // A value of -1 marks the response as already expired, so the browser fetches the page
            // again instead of showing a cached copy.
            Response.Expires = -1;
        }

        /// <summary>
        /// Runs on every request, including postbacks, and fixes the group box at 137 pixels, the
        /// same width the constructor gives the person box.
        /// </summary>
        private void SetControlState()
        {
            rcbGroup.Width = Unit.Pixel(137);
        }
        /// <summary>
        /// 显示用户信息
        /// </summary>
        private void SetUserInfo()
        {
            // Loads the user named by the UserID query value and copies its fields into the
            // controls and backing fields. The later assignment to tbUser.Text sets the plain
            // person name.
            udto = us.FindById(Request["UserID"].ToString());//获得该用户的信息
            tbUser.Text = Convert.ToString(udto.Code) != ""&&Request.Params["Action"].ToString()=="Add" ? "[" + udto.Code + "] " + udto.PersonName : udto.PersonName;
            EmployeeCode = udto.Code;
            EmployeeName = udto.PersonName;
            EmployeeID = Convert.ToString(udto.IdPerson);
            tbUserNum.Text = udto.Name;
            tbMemo.Text = udto.Memo;
            tbUser.Text = udto.PersonName;
            if (udto.IdPerson != null)
            {
                tbUser.Value = udto.IdPerson.ToString();
            }
            if (udto.IsStoped)
            {
                cbStop.Checked = true;
            }
            else
            {
                cbStop.Checked = false;
            }
            UserPassword = udto.Password;
            // Renders both password boxes with an empty value attribute, so the stored password is
            // never placed in the page. An empty box on save means "keep the current password".
            tbPassword.Attributes.Add("value", string.Empty);
            tbConfirmPassword.Attributes.Add("value", string.Empty);
            List<UserDTO> list = new List<UserDTO>();
            // The user's group memberships are read, and only the first entry is used to preselect
            // the group box.
            list = us.FindGroupObjects(Request["UserID"].ToString());//有可能为用户额外增加了一些权限，但是暂时不显示

            // If the user has no group, the combo keeps the selection made by SetGroupDataSource,
            // and innerGroupID is cleared so GroupID reports "Blank".
            if (list.Count > 0)
            {
                if ((rcbGroup.EnumItems != null) && (rcbGroup.EnumItems.Count > 0))
                {
                    string sId = list[0].ID.ToString();
                    foreach (EnumItem item in this.rcbGroup.EnumItems)
                    {
                        if (item.Id == sId)
                        {
                            rcbGroup.Value = item.Id;
                            rcbGroup.Text = item.Name;
                            rcbGroup.Code = item.Code;
                            break;
                        }
                    }
                }
                // Records the group whose id matched, whether or not an item for it was found in
                // the combo.
                GroupID = list[0].ID.ToString();
            }
            else
            {
                innerGroupID = null;
            }
            if (Request.Params["Action"].ToString() == "Modify")
            {
                // The account name is escaped for a JavaScript string before being placed inside
                // the quotes of curusername. The true argument makes ASP.NET add the script tags.
                string username = HttpUtility.JavaScriptStringEncode(udto.Name);
                ClientScript.RegisterStartupScript(this.Page.GetType(), "curusername", "curusername='"+username+"';", true);
            }
        }
        /// <summary>
        /// 设置选择用户所属组的下拉列表的数据源
        /// </summary>
        private void SetGroupDataSource()
        {
            // Picks the group to preselect. An IsGroup request value takes priority. Otherwise the
            // GroupId of the first row the service returns for UserID is used. For example, with
            // IsGroup absent and a first row GroupId of "3", the group row whose id is "3" is
            // selected.
            string newGroupID = Convert.ToString(Request.Params["IsGroup"]);
            string UserID = Convert.ToString(Request["UserID"]);
            string Id = null;
            if (!string.IsNullOrEmpty(newGroupID))
            {
                Id = newGroupID;
            }
            else if (UserID != "")
            {
                DataTable dt = us.FindUserGroup(UserID).DataTable;
                if (dt.Rows.Count > 0)
                {
                    Id = Convert.ToString(dt.Rows[0]["GroupId"]);

                }
            }
            EnumItem selected = null;
            DataTable groupTable = gs.FindAll().DataTable;
            // The list is rebuilt from scratch. Its first entry is the "Blank" independent-user
            // item, followed by one entry per row of the group table, in table order.
            rcbGroup.EnumItems = new List<EnumItem>();
            EnumItem enumItem = new EnumItem();
            enumItem.Name = "--" + ResourceHelper.GetResourceValue("Privilege", "IndependentUser") + "--";
            enumItem.Id = "Blank";
            rcbGroup.EnumItems.Add(enumItem);
            // An IsGroup value of "Blank" selects the independent item directly.
            if (Id == "Blank")
            {
                selected = enumItem;
            }
            // The items are compared as strings, so the id must match exactly. If ids repeat, the
            // last match wins.
            foreach (DataRow row in groupTable.Rows)
            {
                EnumItem item = new EnumItem();
                rcbGroup.EnumItems.Add(item);
                item.Id = row["id"].ToString();
                item.Name = row["name"].ToString();
                if (item.Id == Id)
                {
                    selected = item;
                }
            }
            // When no item matches, including when no id was found, the independent-user item is
            // selected.
            if (selected != null)
            {
                rcbGroup.Value = selected.Id;
                rcbGroup.Text = selected.Name;
            }
            else
            {
                rcbGroup.Value = enumItem.Id;
                rcbGroup.Text = enumItem.Name;
            }
        }
        /// <summary>
        /// 验证保存的数据是不是合法
        /// </summary>
        /// <returns></returns>
        private bool ValidateUser()
        {
            // The checks run in order, and the first failure stops the rest. A filled password
            // with an empty confirmation throws instead of returning false. Naming the account
            // "admin" is refused after trimming, in any letter case, so " Admin " is rejected. A
            // password containing Chinese ideographs is refused. For Modify only, the user must
            // not be online in the current account set and must not be a user of an account set.
            // Neither of these two checks applies to members of group "5".
            if (IsEmptyInput())
            {
                throw new Exception("密码不能为空！");
            }
            if (this.tbUserNum.Text.Trim().ToLower() == "admin")
            {
                RegisterJS(ResourceHelper.GetResourceValue("Privilege", "NotAllow"), false);
                return false;
            }
            if (!CheckInput())
            {
                RegisterJS(ResourceHelper.GetResourceValue("Privilege", "SaveFailure"), false);
                return false;
            }
            if (Request.QueryString["Action"].ToString() == "Modify")
            {
                string id = Convert.ToString(Request["UserID"]);
                if (IsUsingAccount(id))
                {
                    RegisterJS(ResourceHelper.GetResourceValue("Privilege", "AccoutIsUse"), true);
                    return false;
                }
                if (IsUsedAccount(id))
                {
                    RegisterJS(ResourceHelper.GetResourceValue("Privilege", "UsingNoChange"), true);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Builds the DTO to save from the posted controls. Name and memo are trimmed, the group is
        /// copied unless it is "Blank", and IsAdmin is set only when group "5" is chosen.
        /// </summary>
        private UserDTO GetUserDTO()
        {
            UserDTO u = new UserDTO();
            u.Name = this.tbUserNum.Text.Trim();
            u.Memo = this.tbMemo.Text.Trim();
            if (!string.IsNullOrEmpty(this.rcbGroup.Value)
               && this.rcbGroup.Value.Equals("5", StringComparison.OrdinalIgnoreCase))
            {
                u.IsAdmin = true;
            }
            if (this.rcbGroup.Value != "Blank")
            {
                u.Idgroup = this.rcbGroup.Value;
            }
            u.IsStoped = this.cbStop.Checked;
            u.PersonName = tbUser.Text.Trim();
            // Code is set equal to the person name every time, so the two stay the same on each
            // save.
            u.Code = u.PersonName;//因为这里没有创建时没有赋过值，每次修改时，保证Code和PersonName一致。
            IPersonService personService = ServiceFactory.getService() as IPersonService;
            // The person is found by exact name. Single quotes are doubled so that a name such as
            // O'Neil stays inside the quoted SQL literal.
            string sqlwhere = " name='" + (u.PersonName).Replace("'", "''") + "'";
            UFTable personTab = personService.FindTable(sqlwhere);
            // IdPerson is filled only when exactly one person has that name. With zero or two or
            // more matches, it is left unset.
            if ((personTab.Count > 0) && (personTab.Count == 1))
            {
                u.IdPerson = personTab.DataTable.Rows[0]["id"].ToString();
            }
            // Only Modify carries the existing id. On Add the id is left for Create to assign.
            if (Request.QueryString["Action"].ToString() == "Modify")
            {
                u.ID = Request["UserID"].ToString();
            }
            // A new password is encrypted only when the box is not empty and differs from the
            // stored UserPassword. UserPassword is filled by Save before this is called.
            if (UserPassword != tbPassword.Text && tbPassword.Text != string.Empty)
            {
                UserManager um = new UserManager();
                string str = tbPassword.Text;
                // The text is passed by ref, and its value after the call is what gets stored as
                // the password.
                um.EncryptPass(ref str);
                u.Password = str;
            }
            return u;
        }
        /// <summary>
        /// 保存设置
        /// </summary>
        protected void Save(object sender, EventArgs e)
        {
            // Handles the save button. Validation runs first, and any refusal has already
            // registered a message. For Modify, the stored password is loaded before GetUserDTO so
            // that GetUserDTO can compare against it.
            if (!ValidateUser())
            {
                return;
            }
            if (Request.Params["Action"].ToString() == "Modify")
            {
                UserPassword = us.FindById(Request["UserID"].ToString()).Password;
            }
            UserDTO u = GetUserDTO();
            if (Request.Params["Action"].ToString() == "Modify")
            {
                // GroupID is reloaded from the service because this postback's page instance does
                // not keep the value from SetUserInfo. With no rows, GroupID stays "Blank".
                DataTable dt = us.FindUserGroup(Convert.ToString(Request["UserID"])).DataTable;
                if (dt.Rows.Count > 0)
                {
                    string gid = Convert.ToString(dt.Rows[0]["GroupId"]);
                    GroupID = gid;
                    // If the user is the only member of group "5", saving is refused unless "5" is
                    // still chosen. When it is still chosen, the update and the account-side name
                    // sync happen here, and execution continues to the update below.
                    if (IsLastAccountManager(gid))
                    {
                        if (rcbGroup.Value.ToUpper() != "5")
                        {
                            RegisterJS(ResourceHelper.GetResourceValue("Privilege", "LastAccountManager"), false);
                            return;
                        }
                        if (us.Update(u))
                        {
                            accountService.UpdateUserName(u.ID.ToString(), u.Name);
                            RegisterJS(ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess"), true);

                        }
                        else
                        {
                            RegisterJS(ResourceHelper.GetResourceValue("Privilege", "FailureAndRetry"), true);
                        }
                    }
                }
                // An empty password box or a value equal to the stored one updates the user
                // without assigning a new password here. Otherwise the typed text is encrypted and
                // set before the update. A failure of either kind shows FailureAndRetry, and an
                // exception also ends the save.
                if (UserPassword == this.tbPassword.Text || this.tbPassword.Text == string.Empty)
                {
                    try
                    {
                        if (us.Update(u))
                        {
                            RegisterJS(ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess"), true);
                        }
                        else
                        {
                            RegisterJS(ResourceHelper.GetResourceValue("Privilege", "FailureAndRetry"), true);
                        }
                    }
                    catch
                    {
                        RegisterJS(ResourceHelper.GetResourceValue("Privilege", "FailureAndRetry"), true);
                        return;
                    }
                }
                else
                {
                    UserManager um = new UserManager();
                    string str = tbPassword.Text;
                    um.EncryptPass(ref str);
                    u.Password = str;
                    try
                    {
                        if (us.Update(u))
                        {
                            RegisterJS(ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess"), true);
                        }
                        else
                        {
                            RegisterJS(ResourceHelper.GetResourceValue("Privilege", "FailureAndRetry"), true);
                        }
                    }
                    catch
                    {
                        RegisterJS(ResourceHelper.GetResourceValue("Privilege", "FailureAndRetry"), true);
                        return;
                    }
                }
                // Group changes are decided by comparing the old group (GroupID) with the chosen
                // one. "Blank" on either side means independent user.
                if (this.rcbGroup.Value == "Blank" && this.GroupID != "Blank")//选择了"独立用户"  以前在某个组下面 
                {
                    List<UserDTO> _groups = new List<UserDTO>();
                    UserDTO _g = new UserDTO();
                    _g.ID = GroupID;
                    _groups.Add(_g);
                    IOperationAuthService osa = (IOperationAuthService)ServiceFactory.getService();
                    // When the user moves from a group to independent, the operation-auth service
                    // is called with the old group id, the user id, false and 1.
                    osa.AssistantAuth(GroupID, Convert.ToString(u.ID), false, 1);
                }
                else if (this.GroupID == "Blank" && this.rcbGroup.Value != "Blank")//原来独立用户 现要归于某个组  
                {
                    List<UserDTO> _groups = new List<UserDTO>();
                    UserDTO _g = new UserDTO();
                    _g.ID = this.rcbGroup.Value;
                    _groups.Add(_g);
                }
                else if (this.GroupID != "Blank" && this.rcbGroup.Value != "Blank")//原分组和选择的分组不一样
                {
                    List<UserDTO> _groups = new List<UserDTO>();
                    UserDTO _g = new UserDTO();
                    _g.ID = this.GroupID;
                    _groups.Add(_g);
                    _groups.RemoveAt(0);
                    _g.ID = this.rcbGroup.Value;
                    _groups.Add(_g);
                }
                // Keeps the account-side user name in line with the trimmed account name after an
                // edit, then writes an operation-log entry.
                accountService.UpdateUserName(u.ID.ToString(), this.tbUserNum.Text.Trim());
                oprtLog.AddLog(BringType.OtherOptype, "SYS", "SYS05",
                        ResourceHelper.GetResourceValue("Privilege", "UserEdit"), Status.FailUploding, "", "");
            }
            else
            {
                // Adding a user is refused when GetUserByName already returns an entry for the
                // typed name.
                string userName = this.tbUserNum.Text;
                if (CheckReUserExist(userName))
                {
                    RegisterJS(ResourceHelper.GetResourceValue("Privilege", "AccCodeExist"), false);
                    return;
                }
                if (this.rcbGroup.Value != "Blank")
                {
                    List<UserDTO> _groups = new List<UserDTO>();
                    UserDTO _g = new UserDTO();
                    _g.ID = this.rcbGroup.Value;
                    _groups.Add(_g);
                }
                // A new user always gets the encrypted contents of the password box. Success
                // writes an operation-log entry. A false result or an exception shows
                // CreateFailure.
                UserManager um = new UserManager();
                string str = tbPassword.Text;
                um.EncryptPass(ref str);
                u.Password = str;
                try
                {
                    if (us.Create(u))
                    {
                        oprtLog.AddLog(BringType.OtherOptype, "SYS", "SYS05",
                             ResourceHelper.GetResourceValue("Privilege", "UserAdd"), Status.FailUploding, "", "");
                        RegisterJS(ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess"), true);

                    }
                    else
                    {
                        RegisterJS(ResourceHelper.GetResourceValue("Privilege", "CreateFailure"), true);
                    }
                }
                catch
                {
                    RegisterJS(ResourceHelper.GetResourceValue("Privilege", "CreateFailure"), true);
                }
            }
            // Reached after either branch, including after a failed update or create, unless an
            // earlier return was taken.
            this.Saved(u);
        }

        /// <summary>
        /// Requires a logged-in session and throws SessionException otherwise. When the saved user
        /// is the current user, with ids compared case-insensitively, the session's PersonName is
        /// updated so the new name is used without logging in again.
        /// </summary>
        private void Saved(UserDTO dto)
        {
            UserInfo user = (UserInfo)TPContext.Current.User;
            if (!user.IsLogin)
            {
                throw new SessionException();
            }
            if (user.UserID.ToLower() == dto.ID.ToString().ToLower())//修改的是当前登录用户时，同步更新会话中的人员名称
            {
                user.PersonName = dto.PersonName;
            }                   
        }

        /// <summary>
        /// Called from script through AjaxPro. It passes the typed account name to the user service
        /// and returns its answer unchanged.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool CheckOnly(string UserAccountName)
        {
            return us.CheckAccountNum(UserAccountName);
        }

        /// <summary>
        /// Returns true when the user service finds one or more users with this exact name.
        /// </summary>
        private bool CheckReUserExist(string userName)
        {
            bool U_IsE = false;
            UFTable Um = new UFTable();

            if (us.GetUserByName(userName).Count > 0)
            {
                U_IsE = true;
            }

            return U_IsE;
        }

        /// <summary>
        /// Script calls this to detect an expired session before posting. The ReadWrite requirement
        /// gives the call access to session state. The returned strings are compared by the caller.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string CheckSessionTimeout()
        {
            if (TPContext.Current.User == null)
            {
                return "sessionnull";
            }
            return "sessionnotnull";
        }
        private void SetBtnConfirmStyle()
        {
        }
        /// <summary>
        /// 判断输入的密码是否为空
        /// </summary>
        /// <returns></returns>
        private bool IsEmptyInput()
        {
            // True only when the password is filled but the confirmation is empty. Leaving both
            // empty passes, which on Modify keeps the current password.
            bool result = false;
            if (tbPassword.Text != "" && tbConfirmPassword.Text == "")
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Same rule for passed-in values, except that a null confirmation also counts as empty.
        /// </summary>
        private bool IsEmptyInput(string pwd, string confirmPwd)
        {
            bool result = false;
            if (pwd != "" && string.IsNullOrEmpty(confirmPwd))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 判断输入的密码中是否包含中文
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // The pattern matches any character from 一 through 龥, the common CJK ideograph range.
            // A match in either box makes the result false.
            bool result = true;
            string strPassword = tbPassword.Text;
            string strComfirmPassword = tbConfirmPassword.Text;
            if (Regex.IsMatch(strPassword, "[一-龥]") || Regex.IsMatch(strComfirmPassword, "[一-龥]"))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same check as CheckInput, applied to passed-in strings.
        /// </summary>
        private bool CheckInput(string pwd, string confirmPwd)
        {
            bool result = true;
            string strPassword = pwd;
            string strComfirmPassword = confirmPwd;
            if (Regex.IsMatch(strPassword, "[一-龥]") || Regex.IsMatch(strComfirmPassword, "[一-龥]"))
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 是否是电子邮件
        /// </summary>
        public bool IsEmail(string str_Email)
        {
            return Regex.IsMatch(str_Email, @"^([/w-/.]+)@((/[[0-9]{1,3}/.[0-9] {1,3}/.[0-9]{1,3}/.)|(([/w-]+/.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(/)?]$");
        }
        /// <summary>
        /// 是否是最后的账套维护员
        /// </summary>
        /// <returns></returns>
        private bool IsLastAccountManager(string gid)
        {
            // True only when gid is "5" and group "5" has exactly one member row. For example, a
            // group with two members returns false, so either member may be moved.
            bool result = false;
            UFTable dt = gs.FindUser("5");//5为账套维护员的id
            if (dt.DataTable != null)
            {
                if (gid.ToLower()== "5" && dt.DataTable.Rows.Count == 1)
                {
                    result = true;
                }

            }
            return result;
        }
        /// <summary>
        /// 是否是账套使用人
        /// </summary>
        /// <returns></returns>
        private bool IsUsedAccount(string userId)
        {
            //如果是账套管理员则不控制
            bool ret = false;
            // Members of group "5" are never blocked here. For other users the answer comes from
            // the user service.
            if (IsManager(userId))
            {
                return ret;
            }
            ret = us.IsUserAccountUsed(userId);
            return ret;
        }
        /// <summary>
        /// 是否正在使用账套
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private bool IsUsingAccount(string userId)
        {
            //如果是账套管理员则不控制
            bool ret = false;
            // Members of group "5" skip the check. Other users are looked up in the online-user
            // records under the current session's account number, padded to three digits. The
            // session must be logged in.
            if (IsManager(userId))
            {
                return ret;
            }
            UserInfo user = TPContext.Current.User as UserInfo;
            if (!user.IsLogin)
            {
                throw new SessionException();
            }
            // Convert.ToInt16 throws an OverflowException if the account number is outside the
            // Int16 range.
            int AccountNum = Convert.ToInt16(user.AccountNum);
            ret = UserOnlineStatusHelp.ExistUserOnlineInf(userId, AddZero(AccountNum));
            return ret;
        }
        /// <summary>
        /// Left-pads values 0 to 99 to three digits, for example 7 becomes "007" and 42 becomes
        /// "042". Values of 100 or more and negative values are returned unchanged, for example 123
        /// and -5.
        /// </summary>
        private string AddZero(int Num)
        {
            string strReturn = Num.ToString();
            if (Num >= 0 && Num <= 9)
            {
                strReturn = "00" + Num.ToString();
            }
            else if (Num >= 10 && Num <= 99)
            {
                strReturn = "0" + Num.ToString();
            }
            return strReturn;
        }
        /// <summary>
        /// 是否是账套维护员
        /// </summary>
        /// <returns></returns>
        private bool IsManager(string usId)
        {
            // Checks the member table of group "5" for a row with this UserId. Quotes are doubled
            // inside the Select filter, and a null id is matched as the empty string.
            bool result = false;
            UFTable dt = new UFTable();
            dt = gs.FindUser("5");
            if (dt.DataTable != null)
            {
                if (dt.DataTable.Select("UserId='" + (usId ?? string.Empty).Replace("'", "''") + "'").Length > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 用户类型是否账套主管
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public bool IsCreateAccountManager(string userId)
        {
            // Called from script through AjaxPro. It requires a logged-in session and checks the
            // user against the session's account ID and version.
            UserInfo user = (UserInfo)TPContext.Current.User;
            if (!user.IsLogin)
            {
                throw new SessionException();
            }
            return IsCreateAccountManager(userId, user.AccountID, Convert.ToString(user.VersionType));
        }

        /// <summary>
        /// True when the first row of the current-account table has cAcc_MasterID equal to userId,
        /// ignoring letter case. For example, "ab12" matches "AB12". An empty table returns false.
        /// </summary>
        private bool IsCreateAccountManager(string userId, string accountid, string version)
        {
            bool ret = false;
            UFTable dt = new UFTable();
            dt = accountService.GetCurrentAccount(accountid, version);
            if (dt.DataTable != null)
            {
                if (dt.DataTable.Rows.Count > 0 &&
                    Convert.ToString(dt.DataTable.Rows[0]["cAcc_MasterID"]).ToUpper() == userId.ToUpper())
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Shows a message through the page's pagealert function when isReturn is true, and through
        /// pagealert1 otherwise. Every call uses the same type and the key "Validator". ASP.NET
        /// registers only one startup script per type and key, so when one request calls this more
        /// than once, only the first message is emitted.
        /// </summary>
        private void RegisterJS(string message, bool isReturn)
        {
            string script = string.Format("<script language='javascript'>{0}('{1}');</script>",
                isReturn == true ? "pagealert" : "pagealert1", message);
            this.ClientScript.RegisterStartupScript(typeof(Lanmeria.EAP.TSystem.Web.UI.Page), "Validator", script);
        }

        /// <summary>
        /// Creates every control with its ID and fixed settings. The fields are readonly, so this
        /// is the only place they can be assigned, and it must run before Page_PreLoad configures
        /// them.
        /// </summary>
        public ManageUser()
        {
            Label2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "Label2" };
            DropDownComboList1 = new Ufida.T.EAP.WebControls.DropDownComboList() { ID = "DropDownComboList1", ShowAddButton = false };
            lblAccount = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblAccount" };
            tbUserNum = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox() { CssClass = "textbox_normal", ID = "tbUserNum", MaxLength = 50 };
            RequiredFieldValidator2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.RequiredFieldValidator() { ID = "RequiredFieldValidator2" };
            cvOnlyOneUser = new Lanmeria.EAP.TSystem.Web.UI.WebControls.CustomValidator() { ID = "cvOnlyOneUser" };
            CustomValidator1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.CustomValidator() { ID = "CustomValidator1" };
            Label1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "Label1" };
            Ufida.T.EAP.WebControls.RefTextBox userBox = new Ufida.T.EAP.WebControls.RefTextBox()
            {
                ID = "tbUser",
                RefDataSource = "RefPersonDTO",
                RefAddButtonVisible = false,
                Width = new Unit("137px"),
                OnRefClicked = "ChangeWord();"
            };
            ((Ufida.T.EAP.WebControls.EditControl)userBox).AllowEdit = false;
            // The person box cannot be typed into, so a person is chosen only through the
            // reference picker. Client callbacks ChangeWord and OnUserChanged run when the picker
            // is clicked or its value changes.
            userBox.OpenCheck = false;
            userBox.OnRefChanged = "OnUserChanged";
            tbUser = userBox;
            lblUserGroup = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblUserGroup" };
            // The group combo opens its list in DropDownComboList1 and does not allow adding
            // entries. Its items are supplied by SetGroupDataSource.
            rcbGroup = new Ufida.T.EAP.WebControls.RefComboBox() { ID = "rcbGroup", OnRefChanged = "ChangeWord", EnumName = "GrouEnum", DropDownPanelID = "DropDownComboList1", AllowAdd = false };
            lblPassword = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblPassword" };
            // Both password boxes mask input and accept at most 18 characters.
            tbPassword = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox() { CssClass = "textbox_normal", ID = "tbPassword", TextMode = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBoxMode.Password, MaxLength = 18 };
            lblPassword2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblPassword2" };
            tbConfirmPassword = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox() { CssClass = "textbox_normal", ID = "tbConfirmPassword", TextMode = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBoxMode.Password, MaxLength = 18 };
            lblUserEsnAccount = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblUserEsnAccount" };
            lblMemo = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblMemo" };
            tbMemo = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox() { CssClass = "textbox_normal", ID = "tbMemo", Height = new Unit("66px"), TextMode = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBoxMode.MultiLine, MaxLength = 50 };
            cbStop = new Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox() { ID = "cbStop" };
            // The client-side Validator() must return true before the click posts back and reaches
            // the server's Save.
            btnConfirm = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { CssClass = "btn_normal", ID = "btnConfirm", OnClientClick = "return Validator();", AccessKey = "o" };
            btnCancel = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton() { ID = "btnCancel" };
        }
    }
}
