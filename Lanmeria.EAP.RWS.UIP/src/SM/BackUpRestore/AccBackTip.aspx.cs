/*
 * Backs up the current user's account database from a dialog page and reports where the backup
 * archive was written. Page_Load reads the backup configuration table to choose between a local
 * and a remote database server and fills the path box. Ajax methods called from client script
 * check a path, run the backup either in the request or on a thread-pool task, and read back the
 * stored result. Both backup entry points go through the private BackAccount overload, which sets
 * the BackPathReturn and BackFileName fields that its callers read afterwards. The asynchronous
 * route stores a pipe-joined result string in the cache under a generated key, which the client
 * then passes to GetResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.AccountManage.Service;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.AppStore.Interface;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Excel;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.MultiLanguage;
using Ufida.T.EAP.MultiLanguage.Uila;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.VCache;
using Ufida.T.FI.Web.Utils;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface;
using IBack = Ufida.T.EAP.Account.Interface.IBack;
using CloudBackUpInfo = Ufida.T.SM.DTO.AccountInfo.CloudBackUpInfo;

namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{
	/// <summary>
	/// The Ajax namespace attribute sets the name under which client script reaches the Ajax
	/// methods; Page_Load registers the type so those client proxies are emitted.
	/// </summary>
	[AjaxNamespace("AccBackTip")]
	public class AccBackTip : DialogPageBase
	{
		private readonly Label Label2 = new Label { ID = "Label2" };

		/// <summary>
		/// Starts read-only and disabled; Page_Load later sets ReadOnly from the configuration but
		/// never changes Enabled.
		/// </summary>
		private readonly TextBox TextBox1 = new TextBox
		                                    	{
		                                    		ID = "TextBox1", CssClass = "textbox_normal", TextMode = TextBoxMode.MultiLine, ReadOnly = true,
		                                    		Enabled = false
		                                    	};

		/// <summary>
		/// The client click runs the page script OpenServerPath and returns false, so the button
		/// does not post back.
		/// </summary>
		private readonly Button BtnBrowser = new Button { ID = "BtnBrowser", CssClass = "btn_normal", OnClientClick = "OpenServerPath();return false;" };
		private readonly HtmlInputButton btnOk = new HtmlInputButton { ID = "btnOk" };
		private readonly HtmlInputButton btnCancel = new HtmlInputButton { ID = "btnCancel" };

		/// <summary>
		/// The direct cast throws while the page is being constructed if the returned service is
		/// not an IBack, whereas the as casts below yield null instead.
		/// </summary>
		private IBack backAccount = (IBack)ServiceFactory.getService();
		private IAccount account = ServiceFactory.getService() as IAccount;

		/// <summary>
		/// Default backup folder worked out in Page_Load and copied into TextBox1.
		/// </summary>
		protected string path = string.Empty;
		private IBuildInfo buildInfoSvc = ServiceFactory.getService() as IBuildInfo;

		private IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();

		private static ILog log = LogManager.GetLogger("BackAccount");

		private string DBName;

		/// <summary>
		/// Set by the private BackAccount only after the database backup and the history insert
		/// return, so it stays null if that method throws earlier.
		/// </summary>
		private string BackPathReturn;

		private string BackFileName;

		/// <summary>
		/// Adds each control to the page and takes its caption from global resources before the
		/// load stages run.
		/// </summary>
		protected override void Page_PreLoad()
		{
			AddControls(new Control[] { Label2 });
			TextBox1.AddStyle("height:90px; width:415px;");
			AddControls(new Control[] { TextBox1 });
			BtnBrowser.Text = this.GetGlobalResourceObject("Account", "Account1438");
			AddControls(new Control[] { BtnBrowser });
			btnOk.AddStyle("width: 60px;");
			btnOk.Attributes["class"] = "btn_normal big";
			btnOk.Value = this.GetGlobalResourceObject("Account", "Account1270");
			AddControls(new Control[] { btnOk });
			btnCancel.AddStyle("width: 60px;");
			btnCancel.Attributes["class"] = "btn_normal big";
			btnCancel.Value = this.GetGlobalResourceObject("Common", "CommonCancel");
			AddControls(new Control[] { btnCancel });
		}

		/// <summary>
		/// Queues placeholder replacements for the rendered markup, including the theme name, then
		/// lets the base class finish the stage.
		/// </summary>
		protected override void Page_LoadComplete(PageLoadContext context)
		{
			context.AddResults(new[]
			                   {
			                   	new ReplaceTextResult
			                   		{ Id = "Resources.Account.Account1334", Text = this.GetGlobalResourceObject("Account", "Account1334") }
			                   });
			context.AddResults(new[]
			                   {
			                   	new ReplaceTextResult
			                   		{ Id = "Resources.Account.Account1422", Text = this.GetGlobalResourceObject("Account", "Account1422") }
			                   });
			context.AddResults(new[] { new ReplaceTextResult { Id = "ThemeName", Text = ThemeName } });
			context.AddResults(new[]
			                   {
			                   	new ReplaceTextResult
			                   		{ Id = "Resources.Account.Account1335", Text = this.GetGlobalResourceObject("Account", "Account1335") }
			                   });
			base.Page_LoadComplete(context);
		}

		/// <summary>
		/// Works out the folder offered for the backup. With no configuration row the server counts
		/// as local. For a local server it tries the account's database folder, then the configured
		/// default backup path, then a DBServer\data folder beside the site root; for a remote
		/// server it asks for that server's data path.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			// An Expires value of -1 marks the response as already stale, so the browser does not
			// reuse a cached copy.
			Response.Expires = -1;
			Utility_RWS.RegisterTypeForAjax(typeof(AccBackTip));
			if (currentUserInfo == null)
			{
				ExceptionHandlerFactory.GetExceptionHandler(new SessionException()).Handle(Page);
			}
			var dt = new DataTable();
			dt = backAccount.GetConfigTable();
			bool isLocal = true;

			Label2.Text = ResourceHelper.GetResourceValue("Account", "Account1336");
			if (dt.Rows.Count > 0)
			{
				isLocal = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);
				BtnBrowser.Enabled = isLocal;

				//根据变更说明，租户端，请选择服务端路径按钮应该显示但置灰
				if (currentUserInfo != null && !string.IsNullOrEmpty(currentUserInfo.TenantId))
				{
					BtnBrowser.Enabled = false;
				}

				TextBox1.ReadOnly = !isLocal;

				// When IsDechRds returns true the remote lookup is skipped, so for a remote server
				// path stays empty and Label2 keeps its first text.
				if (!IsDechRds())
				{
					if (!isLocal)
					{
						var serverName = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
						var accService = ServiceFactory.getService() as IAccount;
						path = accService.GetRemoteDBDataPath(serverName);
						Label2.Text = ResourceHelper.GetResourceValue("Account", "Account40001");
					}
				}
			}

			if (isLocal)
			{
				var accNum = currentUserInfo.AccountNum;
				path = account.GetAccountDBPath(accNum);
				if (!Directory.Exists(path))
				{
					var pathInfo = account.GetDefaultBackUpPath();
					if (string.IsNullOrEmpty(pathInfo.BackUpPath))
					{
						path = Server.MapPath("~/");
						// Trims the trailing backslash and cuts at the last one, so
						// C:\App\WebSite\ becomes C:\App and then C:\App\DBServer\data.
						var index = path.TrimEnd(new[] { '\\' }).LastIndexOf("\\");
						path = path.Substring(0, index);
						path += "\\DBServer\\data";
					}
					else
					{
						path = pathInfo.BackUpPath;
					}
				}
			}
			TextBox1.Text = path;
			MenuCode = "SYS0103";
			RequestUrl = Request.RawUrl;
			// Users who are neither account managers nor administrators get a startup script that
			// closes the window.
			if (!IsAccountManager() && !currentUserInfo.IsAdmin)
			{
				ClientScript.RegisterStartupScript(Page.GetType(), "",
				                                   "<script language=javascript>window.opener=null;window.open('','_self').close();</script>");
				return;
			}
		}

		/// <summary>
		/// 判断是否管理员
		/// </summary>
		private bool IsAccountManager()
		{
			try
			{
				// A data source named UFTSystem is never treated as an account manager, and any
				// failure during the lookup also returns false.
				if (string.Equals(currentUserInfo.DataSource, "UFTSystem", StringComparison.OrdinalIgnoreCase))
					return false;
				var userService = (IUserService)ServiceFactory.getService();
				var currentUser = userService.GetCurrentUser();
				return userService.IsAccountManager(currentUser.ID.ToString());
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// True only for a logged-in user who is an account administrator or a system
		/// administrator; most Ajax methods check it first and throw SessionException when it is
		/// false.
		/// </summary>
		private bool IsLoginAndAdmin()
		{
			if (!currentUserInfo.IsLogin || (!currentUserInfo.IsAccountAdmin && !currentUserInfo.IsAdmin))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs the backup within the request and returns five strings: folder with a trailing
		/// backslash, file name without extension, joined errors, a URL-encoded cache key and any
		/// free-space tip. On failure it logs and returns a one-element array holding just the
		/// message, so callers tell the cases apart by length.
		/// </summary>
		[AjaxMethod]
		public string[] BackAccount(string backPath, bool isOss)
		{
			if (!IsLoginAndAdmin())
			{
				throw new SessionException();
			}

			var errMsg = new List<string>();
			string tipsMsg = string.Empty;
			backPath = backPath.Trim();
			if (!currentUserInfo.IsLogin)
			{
				throw new SessionException();
			}
			try
			{
				var accNum = currentUserInfo.AccountNum;
				var accName = currentUserInfo.Account;
				var year = Convert.ToString(currentUserInfo.AccountantYear);
				BackAccount(backPath, accNum, accName, year, isOss, out errMsg, out tipsMsg);
				if (errMsg == null)
					errMsg = new List<string>(1);
				string[] result = new string[5];
				string errString = string.Empty;
				foreach (var errMsg1 in errMsg)
				{
					// Each error is followed by a semicolon, so errors a and b give a;b;.
					errString = errString + errMsg1 + ";";
				}

				result[0] = BackPathReturn.EndsWith("\\") ? BackPathReturn : BackPathReturn + "\\";
				result[1] = BackFileName;
				result[2] = errString; 
				string key = Guid.NewGuid().ToString();
				result[3] = Server.UrlEncode(key);
				result[4] = string.IsNullOrWhiteSpace(tipsMsg) ? "" : tipsMsg + "。";

				// The cache holds the archive path (folder, encoded file name, .zip) under the
				// fresh key; only the key goes back to the client.
				string value = result[0] + Server.UrlEncode(BackFileName) + ".zip";
				ICacheService service = ServiceFactory.getService() as ICacheService;
				service.Set(key, value, DataType.Entity, CacheLevel.GlobalLong);
				return result;
			}
			catch (Exception ex)
			{
				UIPLogManager.Log("备份账套失败：" + ex.Message);
				UIPLogManager.Log("备份账套失败：" + ex.StackTrace);
				return new string[] { ex.Message };
			}
		}

		/// <summary>
		/// 异步备份账套
		/// </summary>
		[AjaxMethod]
		public string BackAccountAsync(string backPath, bool isOss)
		{
			if (currentUserInfo == null || !IsLoginAndAdmin())
			{
				throw new SessionException();
			}
			var resultKey = Guid.NewGuid().ToString();
			try
			{
				backPath = backPath.Trim();
				var accNum = currentUserInfo.AccountNum;
				var accName = currentUserInfo.Account;
				var accYear = Convert.ToString(currentUserInfo.AccountantYear);
				var soloSessionId = HttpContext.Current.Session.SessionID;
				log.Warn($"开始后台备份：backPath[{backPath};accNum[{accNum};accName:{accName}; accYear:{accYear}");
				//将API备份方法放入线程池异步执行
				Task.Run(() =>
				{
					// Puts the captured session ID into the task's logical call context under a
					// fixed key before the backup starts, so code reading that slot on the pool
					// thread sees this session.
					CallContext.SetData("c_u_i_d", soloSessionId);
					BackAccountWrapper(resultKey, backPath, accNum, accName, accYear, isOss);
				});
			}
			catch (Exception ex)
			{
				log.Error($"异步备份异常：Msg[{ex.Message}");
				log.Error($"异步备份异常：Stack[{ex.StackTrace}");
				throw ex;
			}
			return resultKey;
		}

		/// <summary>
		/// 备份账套包装
		/// </summary>
		private void BackAccountWrapper(string resultKey, string backPath, string accNum, string accName, string accYear, bool isOss)
		{
			// Exceptions from the backup are caught and their message, with a fixed prefix, is
			// stored under resultKey instead, so the key gets a value whether the backup succeeds
			// or fails.
			ICacheService service = ServiceFactory.getService() as ICacheService;
			try
			{
				var errMsg = new List<string>();
				var tipsMsg = string.Empty;
				backPath = backPath.Trim();
				BackAccount(backPath, accNum, accName, accYear, isOss, out errMsg, out tipsMsg);

				if (errMsg == null)
					errMsg = new List<string>(1);

				// Five fixed slots come first, followed by one slot per error. With at most one
				// error, slots 0 to 4 hold folder, file name, encoded file name, encoded cache key
				// and tip; with two or more, those five are blank, so three errors give length 8
				// with errors in slots 5 to 7.
				var result = new string[errMsg.ToArray().Length + 5];
				if (errMsg.Count > 1)
				{
					result[0] = string.Empty;
					result[1] = string.Empty;
					result[2] = string.Empty;
					result[3] = string.Empty;
					result[4] = string.Empty;
				}
				else
				{
					result[0] = BackPathReturn.EndsWith("\\") ? BackPathReturn : BackPathReturn + "\\";
					result[1] = BackFileName;
					result[2] = HttpUtility.UrlEncode(BackFileName);
					var key = Guid.NewGuid().ToString();
					result[3] = HttpUtility.UrlEncode(key);
					result[4] = string.IsNullOrWhiteSpace(tipsMsg) ? "" : tipsMsg + "。";
					// Builds the archive path from the encoded name already in slot 2.
					var value = result[0] + result[2] + ".zip";
					service.Set(key, value, DataType.Entity, CacheLevel.GlobalLong);
				}

				var errIdx = 0;
				for (int i = 5; i < result.Length; i++)
				{
					result[i] = errMsg[errIdx];
					errIdx++;
				}

				// GetResult splits on the same character, so a pipe inside any part yields extra
				// elements.
				var resultValue = string.Join("|", result);
				service.Set(resultKey, resultValue, DataType.Entity, CacheLevel.GlobalLong);
			}
			catch (Exception exception)
			{
				// The error text is stored without pipes of its own, so GetResult usually returns
				// it as a single element.
				service.Set(resultKey, "备份异常：" + exception.Message, DataType.Entity, CacheLevel.GlobalLong);
				log.Error($"后设置异步备份异常：Msg[{exception.Message}", exception);
			}
		}

		/// <summary>
		/// 获取缓存备份结果
		/// </summary>
		[AjaxMethod]
		public string[] GetResult(string resultKey)
		{
			// Returns null while nothing, or only blank text, is stored under the key; otherwise
			// the pipe-separated parts.
			try
			{
				string[] result = null;
				ICacheService service = ServiceFactory.getService() as ICacheService;
				var resultObj = service.Get(resultKey, DataType.Entity, CacheLevel.GlobalLong);
				if (resultObj != null && !string.IsNullOrWhiteSpace(resultObj.ToString()))
				{
					result = resultObj.ToString().Split('|');
				}
				return result;
			}
			catch (Exception exception)
			{
				log.Error($"后台备份结果异常：Msg[{exception.Message}");
				log.Error($"后台备份结果异常：Stack[{exception.StackTrace}");
				throw exception;
			}
		}

		private UserInfo currentUserInfo
		{
			// Read from the current platform context on each access; null when that context's user
			// is not a UserInfo.
			get { return TPContext.Current.User as UserInfo; }
		}

		[AjaxMethod]
		public string CheckPath(string path)
		{
			// For a local server returns CheckLocal's answer when the folder exists and a resource
			// message otherwise; for a remote server defers to CheckRemote with the configured
			// server name. With no configuration row the server counts as local.
			if (!IsLoginAndAdmin())
			{
				throw new SessionException();
			}
			var dt = new DataTable();
			dt = backAccount.GetConfigTable();
			var severName = string.Empty;
			bool isLocal = true;
			if (dt.Rows.Count > 0)
			{
				isLocal = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);
				severName = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
			}

			if (isLocal)
			{
				if (Directory.Exists(path))
					return CheckLocal(path);
				else
					return ResourceHelper.GetResourceValue("Account", "Account1464");
			}
			return CheckRemote(path, severName);
		}

		private string CheckLocal(string path)
		{
			// Asks the account service at the host and port that AccountManager reports.
			return
				((IAccount)ServiceFactory.getService(new CallParas(AccountManager.GetHostAndPort())))
					.CheckDBDataPath(path);
		}

		private string CheckRemote(string path, string serverName)
		{
			// A null answer from the remote check passes through as null; any other answer is
			// replaced by one fixed resource message.
			if ((ServiceFactory.getService() as IAccount).CheckRemotePath(path, serverName) == null)
				return null;
			return ResourceHelper.GetResourceValue("Account", "Account1455");
		}

		private bool BackAccount(string backPath, string AccNum, string AccName, string AccYear, bool isOss,
			out List<string> errList, out string tipsMsg)
		{
			// For a remote server the caller's path is replaced by that server's data path. The
			// backup name is account number, account name and a yyyyMMddHHmmss stamp, so account
			// 001 named Demo gives 001Demo followed by 14 digits. After the backup it records a
			// history row and an operation log entry, then optionally uploads to the cloud.
			try
			{
				tipsMsg = string.Empty;
				var dt = new DataTable();
				dt = backAccount.GetConfigTable();
				if (dt.Rows.Count > 0)
				{
					var isLocal = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);
					if (!isLocal)
					{
						var accService = ServiceFactory.getService() as IAccount;
						var serverName = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
						backPath = accService.GetRemoteDBDataPath(serverName);
					}
				}
				var now = DateTime.Now.ToString("yyyyMMddHHmmss");
				var backFolder = backPath.EndsWith("\\") ? backPath : backPath + "\\";
				var dbBackPath = backFolder + AccNum + AccName + now;
				var backFileName = AccNum + AccName + now;
				var accountManager = new AccountManager();
				var outdbname = accountManager.GetDsName(AccNum);
				DBName = outdbname;
				var date = DateTime.Now;
				var hp = AccountManager.GetHostAndPort();
				((IVersionUpdate)ServiceFactory.getService(new CallParas(hp))).SetUserInfo(currentUserInfo);
				var bak = (IBack)ServiceFactory.getService(new CallParas(hp));
				var dataId = string.Empty;
				// A data ID is only requested for a cloud backup; otherwise an empty string is
				// passed.
				if (isOss)
				{
					dataId = bak.GetDataId(string.Empty);
				}
				errList = bak.BackupDatabaseWithImpersonation(outdbname, dbBackPath, backFileName, dataId);
				// The history row is inserted whatever the service returned in errList, since
				// nothing inspects it first.
				backAccount.InsertBackup(outdbname, date, AccName, backFileName,
					backFolder, currentUserInfo.PersonName, 1);
				BackPathReturn = backPath;
				BackFileName = backFileName;
				oprtLog.AddLog(BringType.Enter, "SYS", "SYS0103", ResourceHelper.GetResourceValue("Account", "Account1334"),
					Ufida.T.EAP.CommonDTO.Status.info, "", "");
				// A failed upload appends its tip text to errList, so it reaches the client as an
				// error; a successful one makes the free-space tip for the zip file the returned
				// tipsMsg.
				if (isOss)
				{
					var tips = string.Empty;
					var buInfo = new CloudBackUpInfo();
					buInfo.databaseName = outdbname;
					buInfo.AccNum = AccNum;
					buInfo.AccName = AccName;
					buInfo.backDate = date;
					buInfo.backPath = backPath;
					buInfo.backFileName = backFileName;
					buInfo.backType = "admin";
					buInfo.dataId = dataId;
					var accSvc = ServiceFactory.getService() as IAccount;
					var result = accSvc.CloudBackUpAndUpload(buInfo, ref tips);
					if (result)
					{
						UIPLogManager.Log("备份到云端成功");
						var msg = string.Empty;
						var fileFullPath = (backPath.EndsWith("\\") ? buInfo.backPath : buInfo.backPath + "\\") +
						                   backFileName + ".zip";
						accSvc.GetFreeSpaceTips(fileFullPath, out msg);
						tipsMsg = msg;
					}
					else
					{
						errList.Add("" + tips);
						UIPLogManager.Log("" + tips);
					}
				}
			}
			catch (PlatformException exception)
			{
				// Turns the platform error code into the matching Account resource text and
				// rethrows it as a plain exception.
				throw new Exception(ResourceHelper.GetResourceValue("Account", exception.ErrorCode));
			}
			catch (Exception ex)
			{
				// A message containing the AccountServerStr resource text is replaced by one
				// naming a local database service whose name ends with the first three characters
				// of the setup version.
				if (ex.Message.Contains(ResourceHelper.GetResourceValue("Account", "AccountServerStr")))
				{
					var serviceName = "Ufida_T_LocalDBService_" + AccountManager.GetSetupVersion().ToString().Substring(0, 3);

					throw new Exception(string.Format(
						ResourceHelper.GetResourceValue("Account", "AccountServerStart"), serviceName));
				}
				string backUpMsg = ex.Message.ToString();
				// Only the first 24 characters go into the operation log, so a 40-character
				// message is cut to 24.
				backUpMsg = backUpMsg.Length > 24 ? backUpMsg.Substring(0, 24) : backUpMsg;
				oprtLog.AddLog(BringType.Enter, "SYS", "SYS0103", backUpMsg,
					Ufida.T.EAP.CommonDTO.Status.error, "", "");
				throw ex;
			}
			return true;
		}

		/// <summary>
		/// Pads 0 to 99 to three digits, so 7 gives 007 and 42 gives 042; negative numbers and
		/// numbers from 100 up are returned unchanged.
		/// </summary>
		private string AddZero(int Num)
		{
			string strValue = Num.ToString();
			if (Num >= 0 && Num <= 9)
			{
				strValue = "00" + Num.ToString();
			}
			else if (Num >= 10 && Num <= 99)
			{
				strValue = "0" + Num.ToString();
			}
			return strValue;
		}

        [AjaxMethod]
		public bool IsDechRds()
		{
			if (!IsLoginAndAdmin())
			{
				throw new SessionException();
			}
			var accountService = ServiceFactory.getService() as IAccountService;
			return accountService.IsDechRds();
		}

		[AjaxMethod]
		public bool IsHasDog()
		{
			if (!IsLoginAndAdmin())
			{
				throw new SessionException();
			}
			var buildSvc = ServiceFactory.getService<IBuildInfo>();
			var dogSvc = ServiceFactory.getService<IDogWrapper>();
			// Passes the product build's version type to the IDogWrapper service and returns its
			// answer.
			var verType = buildSvc.GetProductBuildInfo().VersionType;
			var isHasDog = dogSvc.IsHasDog(verType);
			if (isHasDog)
			{
				return true;
			}
			return false;
		}

		[AjaxMethod]
		public object IsOpenOss()
		{
			if (!IsLoginAndAdmin())
			{
				throw new SessionException();
			}
			var account = ServiceFactory.getService<IAccount>();
			// Returns the account service's CheckCloudBak answer for an empty argument, untyped
			// for the client.
			return account.CheckCloudBak(string.Empty);
		}

		[AjaxMethod]
        public bool IsShowCloudBackup()
        {
            var accountService = ServiceFactory.getService() as IAccountService;
			return accountService.IsShowCloudBackup();
		}
		
		[AjaxMethod]
		public object AppStoreLogin()
		{
			if (!IsLoginAndAdmin())
			{
				throw new SessionException();
			}
			// Returns the app store service's SDK parameters to the client as an untyped object.
			return (ServiceFactory.getService() as IAppStoreService).GetSDKParam();
		}
	}
}
