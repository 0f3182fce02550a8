/*
 * Server side of the privilege platform's home page. It builds the group and user toolbar buttons
 * and a user-count panel, sends localized text placeholders to the client, and exposes AjaxPro
 * methods that the page script calls for the tree of groups and users, for checks before deleting,
 * for deletions and for SaaS user quotas. Page_PreLoad adds the controls. On the first
 * non-postback request, Page_Load registers the page type for Ajax and fills the quota label in
 * SaaS deployments. Page_LoadComplete adds the text replacements. The Ajax methods share the
 * service fields created with each page instance, and three of them treat group ID "5" as the
 * account administrator group, the same value sent to the client as AADTOInfoID.AdminGroup.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.Sign;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using Ufida.T.BAP.UIP.Toolbar;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CloudAuthentication.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.SM.AccountOption.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.Organization.Interface;
using Ufida.T.SM.UIP;
using Ufida.T.SM.UIP.Login;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.Security;
using Ufida.T.SM.Interface;
using Models = Lanmeria.EAP.RWS.UIP.Models;
using Ufida.T.SM.UIP.LocalLogin;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    /// <summary>
    /// 权限平台首页
    /// </summary>
    [AjaxNamespace("First")]
	public class First : PrivilegePageBase
	{
		/// <summary>
		/// Toolbar buttons with fixed IDs. Only the two add buttons start enabled; modify, delete
		/// and authorize start disabled.
		/// </summary>
		private readonly HtmlInputButton GroupAdd = new HtmlInputButton
		{
			ID = "GroupAdd"
		};

		private readonly HtmlInputButton GroupModify = new HtmlInputButton
		{
			ID = "GroupModify",
			Disabled = true
		};

		private readonly HtmlInputButton GroupDelete = new HtmlInputButton
		{
			ID = "GroupDelete",
			Disabled = true
		};

		private readonly HtmlInputButton UserAdd = new HtmlInputButton
		{
			ID = "UserAdd"
		};

		private readonly HtmlInputButton UserModify = new HtmlInputButton
		{
			ID = "UserModify",
			Disabled = true
		};

		private readonly HtmlInputButton UserDel = new HtmlInputButton
		{
			ID = "UserDel",
			Disabled = true
		};

		private readonly HtmlInputButton btnAuth = new HtmlInputButton
		{
			ID = "btnAuth",
			Disabled = true
		};

		/// <summary>
		/// Page_Load shows or hides divInfo depending on the deployment type; lblIntroduction
		/// receives the HTML quota text built by InitUserMsg.
		/// </summary>
		private readonly HtmlGenericControl divInfo = new HtmlGenericControl("div") { ID = "divInfo" };
		private readonly Label lblIntroduction = new Label { ID = "lblIntroduction" };

		/// <summary>
		/// Each service is resolved once per page instance by casting the result of
		/// ServiceFactory.getService() to the needed interface.
		/// </summary>
		private IGroupService gs = (IGroupService)ServiceFactory.getService();
		protected IUserService us = (IUserService)ServiceFactory.getService();
		private IAccountOptionService acoption = (IAccountOptionService)ServiceFactory.getService();
		private IAccount accounts = (IAccount)ServiceFactory.getService();
		private IFunctionAuthService functionAuth = (IFunctionAuthService)ServiceFactory.getService();

		/// <summary>
		/// Refreshed from IsSetupMarketOrgan in Page_Load and LoadTreeNodes; when true,
		/// ParseTreeNodeInfo prefixes node text with the marketing name.
		/// </summary>
		protected bool isEnabledMarketingOrgan = true;


		protected override void Page_PreLoad()
		{
            //工具栏按钮控制
            #region
            GroupAdd.Attributes["class"] = "btn_normal t-button-normal";
			// Every button gets the same CSS classes, a 90px width and a caption from global
			// resources before it is added to the page; btnAuth also gets the "big" class.
			GroupAdd.AddStyle("width:90px");
			GroupAdd.Value = GetGlobalResourceObject("Common", "CommonNewAdd");
			AddControls(new Control[] { GroupAdd });

			GroupModify.Attributes["class"] = "btn_normal t-button-normal";
			GroupModify.AddStyle("width:90px");
			GroupModify.Value = GetGlobalResourceObject("Common", "CommonModify");
			AddControls(new Control[] { GroupModify });

			GroupDelete.Attributes["class"] = "btn_normal t-button-normal";
			GroupDelete.AddStyle("width:90px");
			GroupDelete.Value = GetGlobalResourceObject("Common", "CommonDelete");
			AddControls(new Control[] { GroupDelete });

			UserAdd.Attributes["class"] = "btn_normal t-button-normal";
			UserAdd.AddStyle("width:90px");
			UserAdd.Value = GetGlobalResourceObject("Common", "CommonNewAdd");
			AddControls(new Control[] { UserAdd });

			UserModify.Attributes["class"] = "btn_normal t-button-normal";
			UserModify.AddStyle("width:90px");
			UserModify.Value = GetGlobalResourceObject("Common", "CommonModify");
			AddControls(new Control[] { UserModify });

			UserDel.Attributes["class"] = "btn_normal t-button-normal";
			UserDel.AddStyle("width:90px");
			UserDel.Value = GetGlobalResourceObject("Common", "CommonDelete");
			AddControls(new Control[] { UserDel });

			btnAuth.Attributes["class"] = "btn_normal t-button-normal big";
			btnAuth.AddStyle("width:90px");
			btnAuth.Value = GetGlobalResourceObject("Privilege", "Authed");
			AddControls(new Control[] { btnAuth });
			#endregion
			//用户数量显示
			divInfo.AddStyle("width:100%; float: left; margin-left: 15px;margin-top:0px;  position: absolute;");
			AddControls(new Control[] { divInfo });

			lblIntroduction.Attributes["class"] = "promptlanguage";

			AddControls(new Control[] { lblIntroduction });
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
			// Each result pairs a client placeholder ID with localized text, so the page script
			// can show these messages without its own resource lookups.
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.AccountAdminNoDel", Text = GetGlobalResourceObject("Privilege", "AccountAdminNoDel") });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.UsingNoChange", Text = GetGlobalResourceObject("Privilege", "UsingNoChange") });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.NoRestoredSureDel", Text = GetGlobalResourceObject("Privilege", "NoRestoredSureDel") });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.UserDelConfirm", Text = GetGlobalResourceObject("Privilege", "UserDelConfirm") });
			context.AddResults(new ReplaceTextResult { Id = "ThemeName", Text = ThemeName });
			// The admin group ID sent to the client must match the "5" that IsCanDelUser,
			// IsLastAccountManager and ParseTreeNodeInfo use on the server.
			context.AddResults(new ReplaceTextResult { Id = "AADTOInfoID.AdminGroup", Text = "5" });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.MaintainGroup", Text = GetGlobalResourceObject("Privilege", "MaintainGroup") });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.MaintainUser", Text = GetGlobalResourceObject("Privilege", "MaintainUser") });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.AccountImport", Text = GetGlobalResourceObject("Privilege", "AccountImport") });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.ModifyReLanding", Text = GetGlobalResourceObject("Privilege", "ModifyReLanding") });
			context.AddResults(new ReplaceTextResult { Id = "Resources.Privilege.Error005", Text = GetGlobalResourceObject("Privilege", "Error005") });

			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			isEnabledMarketingOrgan = functionAuth.IsSetupMarketOrgan();
			try
			{
				// Resources, Ajax registration, CSS and the quota panel are set up only on the
				// first request, not on postbacks.
				if(!Page.IsPostBack)
				{
					string[] resNames = new string[] { "Privilege" };
					ResourceHelper_RWS.RegisterJSResource(this, resNames);
					Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(First));

					BasePage basePage = new BasePage();
					basePage.RegCtlCss(this);
					#region 显示已使用用户数和可增加用户数
					// Only SaaS deployments show the quota panel, and only they call the SaaS
					// authentication service in InitUserMsg.
					if ((ServiceFactory.getService() as ISystemRunTime).GetDeploymentType() ==
					    TPDeployment.DeploymentType.SaaS)
					{
						divInfo.Style.Add("display", "");
						InitUserMsg();
					}
					else
					{
						divInfo.Style.Add("display", "none");
					}
					#endregion
				}
				
			}
			catch(Exception ex)
			{
				// Any failure during setup is passed to the handler chosen for the exception type
				// instead of reaching the framework.
				Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
			}
		}

		/// <summary>
		/// 更新用户使用信息
		/// </summary>
		private void InitUserMsg()
		{
			// The placeholders are filled in order with used, authorized and remaining counts; the
			// link calls the client function showUserDetails.
			string strTip=@"启用用户数：{0}个 <br> 授权用户数：{1}个 <br> 可增加用户数：{2}个  <a href='javascript:void(0)' onclick='showUserDetails();'>详细</a>";
			ISaasAuthentication serva = ServiceFactory.getService() as ISaasAuthentication;
			UserInfo userinfo = TPContext.Current.User as UserInfo;
			if (!userinfo.IsLogin)
			{
				// A user who is not logged in aborts with SessionException before any count is
				// read.
				throw new SessionException();
			}
			string accTrueId=userinfo.AccountTrueID;
			int authNum=serva.GetUsers(accTrueId);
			int useNum = ServiceFactory.getService<IUserService>().GetUserNum(); 
			// Remaining is clamped at zero: authorized 10 and used 7 gives 3, while authorized 10
			// and used 12 gives 0 rather than -2.
			int yu = 0;
			if (authNum > useNum)
			{
				yu = authNum-useNum;
			}
			strTip = string.Format(strTip, useNum, authNum, yu);
			lblIntroduction.Text = strTip;
			

		}
		/// <summary>
		/// 获取用户使用信息
		/// </summary>
		/// <returns></returns>
		[AjaxMethod()]
		public string GetUserMsg()
		{
			// Same calculation as InitUserMsg, but the text is returned so the client can refresh
			// the message without a postback.
			string strTip = @"启用用户数：{0}个 <br> 授权用户数：{1}个 <br> 可增加用户数：{2}个  <a href='javascript:void(0)' onclick='showUserDetails();'>详细</a>";
			ISaasAuthentication serva = ServiceFactory.getService() as ISaasAuthentication;
			UserInfo userinfo = TPContext.Current.User as UserInfo;
			if (!userinfo.IsLogin)
			{
				throw new SessionException();
			}
			string accTrueId = userinfo.AccountTrueID;
			int authNum = serva.GetUsers(accTrueId);
			int useNum = ServiceFactory.getService<IUserService>().GetUserNum(); 
			int yu = 0;
			if (authNum > useNum)
			{
				yu = authNum - useNum;
			}
			strTip = string.Format(strTip, useNum, authNum, yu);
			return strTip;
		}
		/// <summary>
		/// 获取剩余用户数量
		/// </summary>
		/// <returns></returns>
		[AjaxMethod()]
		public int GetUserNum()
		{
			ISaasAuthentication serva = ServiceFactory.getService() as ISaasAuthentication;
			UserInfo userinfo = TPContext.Current.User as UserInfo;
			if (!userinfo.IsLogin)
			{
				throw new SessionException();
			}
			string accTrueId = userinfo.AccountTrueID;
			int authNum = serva.GetUsers(accTrueId);
			int useNum = ServiceFactory.getService<IUserService>().GetUserNum(); 
			// Same clamped difference as InitUserMsg, returned as a number: authorized 5 and used
			// 5 gives 0.
			int yu = 0;
			if (authNum > useNum)
			{
				yu = authNum - useNum;
			}		
			return yu;
		}
		/// <summary>
		/// 判断是否为公有云[公有云需要提示信息]
		/// </summary>
		/// <returns></returns>
		[AjaxMethod()]
		public bool isPublicCloud()
		{
			bool isPublic = false;
			// True only for the SaaS deployment type, the same test Page_Load uses to show the
			// quota panel.
			if ((ServiceFactory.getService() as ISystemRunTime).GetDeploymentType() ==
					    TPDeployment.DeploymentType.SaaS)
			{
				isPublic = true;
			}
			return isPublic;
		}
		/// <summary>
		/// 删除用户[单个]
		/// </summary>
        /// <param name="UserID"></param>
		/// <returns></returns>
		[AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
		public string DeleteUser(string UserID)
		{
			UserInfo userinfo = TPContext.Current.User as UserInfo;
			if (!userinfo.IsLogin)
			{
				throw new SessionException();
			}
			// Result codes: "2" means the user is online and was not deleted, "1" means deleted,
			// "0" means the service returned false; any other text is an error message.
			UserDTO userdto = us.FindById(UserID) as UserDTO;
			string result = "0";
			int accid = Convert.ToInt32(userinfo.AccountID);
			// A user currently online in this account is never deleted.
			if (UserOnlineStatusHelp.ExistUserOnlineInf(UserID, accid.ToString()))
			{
				result = "2";
			}
			else
			{
				try
				{
					if (us.Delete(userdto as UserDTO) == true)
					{
						result = "1";
					}
					else
					{
						result = "0";
					}
				}
				catch (BusinessException bizex)
				{
					// Business errors are turned into localized text by looking up their error
					// code under the Privilege resources.
					result = ResourceHelper.GetResourceValue("Privilege", bizex.ErrorCode);
				}
				catch (Exception ex)
				{
					result = ex.Message;
				}
			}


			return result;

		}
		/// <summary>
		/// 补零
		/// </summary>
		/// <param name="Num"></param>
		/// <returns></returns>
		private string AddZero(int Num)
		{
			string padded = Num.ToString();
			if (Num >= 0 && Num <= 9)
			{
				padded = "00" + Num.ToString();
			}
			else if (Num >= 10 && Num <= 99)
			{
				padded = "0" + Num.ToString();
			}
			return padded;

		}
		/// <summary>
		/// 删除之前检查
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		[AjaxMethod()]
        public string DelBeforeChecked(string userId)
        {
            var wfAuditService = ServiceFactory.getService() as IWFAuditService;
            // Returns the Error005 text when the user still has unhandled workflow tasks, and an
            // empty string when deletion may go on.
            if (wfAuditService.CheckHasUnHandledWFTasksByUserID(userId))
                return GetGlobalResourceObject("Privilege", "Error005");
            return "";
        }
		/// <summary>
		/// 查询所属用户组下用户是否大于1
		/// </summary>
		/// <param name="lastuid"></param>
		/// <returns></returns>
		private bool IsLastAccountManager(ref string lastuid)
		{
			// Reads the members of group "5" and counts only those that exist, are not stopped and
			// do not have the code "lanmeriasimulateuser".
			UFTable tab = gs.FindUser("5");
			int result = 0;
			if (tab.DataTable != null)
			{
				foreach (DataRow dr in tab.DataTable.Rows)
				{
					if (dr["UserID"] != null && dr["UserID"] != DBNull.Value)
					{
						string uid = dr["UserID"].ToString();
						UserDTO us1 = us.FindById(uid) as UserDTO;
						if (us1 != null && !us1.IsStoped && us1.Code != "lanmeriasimulateuser")
						{
							result++;
							lastuid = uid;
						}
					}
				}
			}
			// lastuid ends as the last counted member. Example: a single active admin gives count
			// 1, so the result is true and lastuid is that admin; two active admins give false.
			return (result < 2);
		}
		/// <summary>
		/// 检查用户是否可删除
		/// 检查当前用户是否为账套系统管理员
		/// 账套系统管理员不可删除
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		[AjaxMethod()]
		public bool IsCanDelUser(string userId)
		{
			bool result = true;
			string accmaster = "5";//账套管理员
			// GetUser returns the ID of the first object FindGroupObjects yields for this user;
			// only when that ID is "5" (trimmed, case-insensitive) are the admin rules below
			// applied.
			string groupid = GetUser(userId);
			if (groupid != "" && groupid.ToUpper().Trim() == accmaster.ToUpper())
			{
				// Deletion is refused when this user is the only remaining active member of group
				// "5".
				string lastuid = string.Empty;
				//判断是否当前账套管理员组中的最后一个用户
				if (IsLastAccountManager(ref lastuid) && lastuid.Equals(userId, StringComparison.CurrentCultureIgnoreCase))
				{
					return false;
				}

				// Deletion is also refused when the user appears as cAcc_MasterID in any account
				// row; users outside group "5" are always allowed.
				UFTable tab=accounts.GetAccounts();
				if (tab.DataTable != null)
				{
					foreach (DataRow dr in tab.DataTable.Rows)
					{
						if (dr["cAcc_MasterID"].ToString() == userId)
						{
							return false;
						}
					}
				}
			}

			return result;
		}
		/// <summary>
		/// 删除用户组[包含级联删除]
		/// </summary>
		/// <param name="GroupID"></param>
		/// <returns></returns>
		[AjaxMethod()]
		public int DeleteGroup(string GroupID)
		{
			try
			{
				// A UserDTO carries the group ID with Deleted status to the group service's
				// Delete.
				UserDTO gxsDTO = new UserDTO();
				gxsDTO.ID = GroupID;
				gxsDTO.Status = DTOStatus.Deleted;
				// Codes: 3 for group "15", which is checked before any delete is tried; 1 when the
				// delete succeeds; 2 when it returns false; 0 on DataException.
				if (GroupID.Equals("15", StringComparison.CurrentCultureIgnoreCase))
				{
					return 3;   //表示当前用户在公有云中
				}
			    if (gs.Delete(gxsDTO))
			    {
			        return 1;
			    }
			    return 2;
			}
			catch (DataException)
			{
				return 0;
			}
		}
		/// <summary>
		/// 检查用户是否存在
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		[AjaxMethod()]
		public bool CheckUserExist(string userId)
		{
			UserDTO userDTO = us.FindById(userId);
			bool result = true;
			// A user counts as missing when the DTO returned for the ID has an empty or null Code.
			if(string.IsNullOrEmpty(userDTO.Code))
				result = false;
			return result;
		}
		[AjaxMethod()]
		public bool CheckUser(string groupNum)
		{
			return gs.CheckUser(groupNum);
		}
		public string GetUser(string id)
		{
			string userId = string.Empty;
			// An empty list yields an empty string, which IsCanDelUser treats as not belonging to
			// the admin group.
			List<UserDTO> userList = us.FindGroupObjects(id) as List<UserDTO>;
			if (userList.Count > 0)
				userId = Convert.ToString(userList[0].ID);
			return userId;
		}
		/// <summary>
		/// 检查用户组是否存在
		/// </summary>
		/// <param name="groupID"></param>
		/// <returns></returns>
		[AjaxMethod()]
		public bool ExistedGroupName(string groupID)
		{
			DataTable dt = gs.FindAll().DataTable;
			bool result = false;
			if (dt != null && dt.Rows.Count > 0)
			{
				// Scans every group row for an exact, case-sensitive match on the id column; an
				// empty or null table gives false.
				foreach (DataRow dr in dt.Rows)
				{
					if (dr["id"].ToString() == groupID)
					{
						result = true;
					}
				}

				if (result)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// 检查session是否已经失效
		/// </summary>
		/// <returns></returns>
		[AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
		public string CheckSessionTimeout()
		{
			// Reports the session state as the string "sessionnull" or "sessionnotnull", so the
			// client compares text rather than a boolean.
			if (TPContext.Current.User as UserInfo == null)
			{
				return "sessionnull";
			}
			else
			{
				return "sessionnotnull";
			}
		}
		/// <summary>
		/// 获取当到用户ID
		/// </summary>
		/// <returns></returns>
		[AjaxMethod()]
		public string GetCurrentUserId()
		{
			return (TPContext.Current.User as UserInfo).UserID;
		}
		/// <summary>
		/// 加载左侧树菜单
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		[AjaxMethod()]
		public List<TreeNodeInfo> LoadTreeNodes(string value)
		{
			// Re-read here because ParseTreeNodeInfo reads the flag for every node built by this
			// call.
			isEnabledMarketingOrgan = functionAuth.IsSetupMarketOrgan();
			UFTable uttb = us.ConstructUserMenu();
			DataTable dtb = uttb.DataTable;
			List<TreeNodeInfo> result = new List<TreeNodeInfo>();

			if (value != "root")
			{
				// Child request: single quotes are removed from value so it cannot end the filter
				// literal; children are sorted by marketing name and then name, and are always
				// leaves.
				DataRow[] dws = dtb.Select("ParentID='" + value.Replace("'", "") + "'", "MarketingName asc,Name asc");
				foreach (DataRow dr in dws)
				{
					TreeNodeInfo r = ParseTreeNodeInfo(dr);
					r.IsLeaf = true;
					result.Add(r);
				}
			}
			else
			{
				// Root request: each row without a parent becomes a folder node, and it stays a
				// leaf only when no other row names it as parent.
				foreach (DataRow dr in dtb.Rows)
				{
					if (dr["ParentID"] is DBNull)
					{
						TreeNodeInfo r = ParseTreeNodeInfo(dr);
						r.IsLeaf = true;
						r.ImageUrl = "Style/image/folder.png";
						// Linear scan for any child; the first match is enough, so the loop
						// breaks.
						foreach (DataRow drr in dtb.Rows)
						{
							if (drr["ParentID"].ToString() == dr["Id"].ToString())
							{
								r.IsLeaf = false;
								break;
							}
						}
						result.Add(r);
					}
				}
			}
			if (value == "root")
			{
				// A root request also appends the rows whose parent is "11" as leaves, after the
				// top-level nodes.
				DataRow[] dws = dtb.Select("ParentID='11'", "MarketingName asc,Name asc");
				foreach (DataRow dr in dws)
				{
					TreeNodeInfo r = ParseTreeNodeInfo(dr);
					r.IsLeaf = true;
					result.Add(r);
				}
			}
			return result;
		}
		/// <summary>
		/// 解析成treenode控件
		/// </summary>
		/// <param name="dr"></param>
		/// <returns></returns>
		private TreeNodeInfo ParseTreeNodeInfo(DataRow dr)
		{
			TreeNodeInfo node = new TreeNodeInfo();
			string Text = string.Empty;

		    // Text is built in steps. Example: MarketingName "North", RealName null, Name "alice",
		    // Category null gives "(North)alice(alice)"; the marketing prefix needs the flag to be
		    // on.
		    if (isEnabledMarketingOrgan&&dr["MarketingName"]!=DBNull.Value)
		    {
		        Text += "(" + dr["MarketingName"] + ")";
		    }
			if (dr["RealName"] is DBNull)
			{
				Text += dr["Name"].ToString();
			}
			else
			{
				Text += dr["RealName"].ToString();
			}
			// Only rows without a Category get the name added in parentheses, and only when the
			// name is not blank.
			if (dr["Category"] is DBNull)
			{
				if (dr["Name"] is DBNull || string.IsNullOrEmpty(dr["Name"].ToString().Trim()))
				{
					Text += "";
				}
				else
				{
					Text += "(" + dr["Name"].ToString() + ")";
				}
			}
			string Value = string.Empty;
			Value = dr["Id"].ToString().ToLower();
		    // A null ParentID becomes an empty string so that the comparison with the admin ID
		    // below cannot fail on DBNull.
		    var parentId = dr["ParentID"] is DBNull ? "" : dr["ParentID"].ToString();
		    var adminId = "5";
			// The admin group and its direct members are always marked #Disable; a stopped user is
			// marked #Disable with the stopped caption, and everyone else gets #Enable.
			if (Value.Equals(adminId, StringComparison.CurrentCultureIgnoreCase) || parentId.Equals(adminId, StringComparison.CurrentCultureIgnoreCase))
			{
				Value += "#Disable";
				if (dr["isStop"].ToString() == "True")
				{
					Text += " (" + ResourceHelper.GetResourceValue("Privilege", "IsStoped") + ")";
				}
			}
			else if (dr["isStop"].ToString() == "True")
			{
				Value += "#Disable";
				Text += " (" + ResourceHelper.GetResourceValue("Privilege", "IsStoped") + ")";
			}
			else
			{
				Value += "#Enable";
			}
			// Value has the form id#state#category; for example "u01#Enable#" when Category is
			// null, since DBNull converts to an empty string.
			Value = Value + "#" + dr["Category"].ToString(); 
			// Only the display text is HTML-encoded; Value is returned unencoded.
			node.Text = System.Web.HttpUtility.HtmlEncode(Text);
			node.Value = Value;
			return node;
		}
		/// <summary>
		/// 检查用户是否已经加入社群
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		[AjaxMethod()]
		public bool CheckUserJoinOrg(string userId)
		{
			ICollaborationAppService spaceService = ServiceFactory.getService() as ICollaborationAppService;
			// True when the collaboration service has a cloud user app DTO for the current user.
			if (spaceService.GetCurCloudUserAppDTO() != null)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 修改用户加入状态[退出圈]
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		[AjaxMethod()]
		public bool UserQuitOrg(string userId)
		{
			ICollaborationAppService spaceService = ServiceFactory.getService() as ICollaborationAppService;
			try
			{
				// Any exception from the delete is absorbed and reported to the client as false.
				spaceService.DeleteCloudUserAppDTOByTUserId(userId);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

	
	}
}
