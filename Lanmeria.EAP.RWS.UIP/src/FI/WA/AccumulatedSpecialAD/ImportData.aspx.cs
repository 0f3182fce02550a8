/*
 * Imports spreadsheet data for one or more voucher types on a background thread and lets the page
 * poll for the outcome. btnImport_Click, an AjaxPro method, reads the voucher names, caches a
 * loading marker and starts ImportData2 through a delegate. ImportData2 restores the session id
 * and HttpContext. BeginImport then saves the upload, converts it to DTOs and imports them under a
 * lock, and BeginCalculateLogs caches the operation logs and the log file name. SetUploadResult
 * stores the returned client script in the cache. GetUploadResult hands it to the polling client
 * once and removes it, and errors become alert scripts through HandleExceptionResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using AjaxPro;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.WA.Interface;
using System.Threading;
using Ufida.T.EAP.Interface;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.FI.WA.AccumulatedSpecialAD
{
	[AjaxNamespace("ImportData")]
	public class ImportData : DialogPageBase
	{
		/// <summary>
		/// importlogs holds the OperateLogs list and log file name set by BeginCalculateLogs;
		/// importData holds the finish script polled through GetUploadResult.
		/// </summary>
		private const string cacheNameKey = "importlogs";
		private const string _cacheDataKey = "importData";
		protected override void Page_PreLoad()
		{
			this.AddControls(new Control[]
			{
				this.title1
			});
			this.AddControls(new Control[]
			{
				this.UpLoadControl1
			});
			this.AddControls(new Control[]
			{
				this.btnImport
			});
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}
		#region 页面初始化

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// An expiry in the past together with no-cache and no-store keeps the browser from
				// reusing a stale copy of this page.
				Response.Buffer = true;
				Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
				Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
				Response.Expires = 0;
				Response.CacheControl = "no-cache";
				Response.Cache.SetNoStore();

				//导入失败后，无论导入数据是否成功，都需要把以前的导入日志去掉，否则以后的导入记录会失效
				RemoveCache(cacheNameKey, "OperateLogs", false);
				RemoveCache(cacheNameKey, "FileName", false);

				this.InitAjax();
				// Saved uploads and zip archives are written under the Templates folder of the
				// site root.
				templatePath = Request.MapPath("~") + "\\Templates";
				btnImport.Text = this.GetLocalResourceObject("ClientTip_Common_ImportData").ToString();
				title1.Text = ResourceHelper.GetResourceValue("UA", "ClientTip_Common_DataPath");
				new Ufida.T.EAP.UIP.Base.BasePage().RegCtlCss(this);
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}
		/// <summary>
		/// Prefixes the cleaned client name with the current tick count, e.g.
		/// 638000000000000000_data.xls, so uploads with the same name get different paths; a file
		/// already at that path is deleted first.
		/// </summary>
		private string GetServerExcelFullName(string clientSideExcelName)
		{
			templatePath = Request.MapPath("~") + "\\Templates";
			string fullExcelName = templatePath + "\\" + System.DateTime.Now.Ticks.ToString() + "_" + clientSideExcelName;
			if (System.IO.File.Exists(fullExcelName))
			{
				System.IO.File.Delete(fullExcelName);
			}
			return fullExcelName;
		}
		private void InitAjax()
		{
			try
			{
				// Registers this page type with AjaxPro so its [AjaxMethod] members can be called
				// from script; a failure goes to the exception handler instead of aborting the
				// load.
				AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ImportData));

			}
			catch (Exception ex)
			{

				Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
			}

		}
		#endregion
		#region 导入事件
		/// <summary>
		/// 导入事件，异步导入处理。
		/// 点击导入按钮先提交ajax请求，ajax请求调用导入逻辑BeginInvoke开启异步导入，页面通过后台轮循ajax方法获取导入状态，
		/// 方法完成后把完成结果推送到cache，完成导入。
		/// </summary>
		[AjaxMethod]
		public PageLoadContext btnImport_Click()
		{
			PageLoadContext context = new Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext();
			context.Code = "0";
			// The list is filled from the comma-separated voucherName query value only while it is
			// empty, e.g. "A,B" gives entries A and B, which BeginImport handles in that order.
			if (voucherNameList.Count == 0)
			{
				foreach (var voucherNameItem in Request.QueryString["voucherName"].Split(','))
				{
					voucherNameList.Add(voucherNameItem);
				}
			}
			// The session id and the current HttpContext are captured here because the delegate
			// runs on a pool thread, where ImportData2 puts them back.
			string sessionID = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.SessionID;
			HttpContext context1 = HttpContext.Current;
			object[] param = { sessionID, context1 };
			try
			{
				ExecUploadHandler hander = new ExecUploadHandler(ImportData2);
				// "loading..." is cached before the start, so a worker that finishes first is not
				// overwritten by it.
				SetCache(_cacheDataKey, _cacheDataKey, "loading...", false);
				// BeginInvoke returns at once, so the client gets Code 0 while the import is still
				// running; SetUploadResult is called when ImportData2 finishes.
				hander.BeginInvoke(this.UpLoadControl1, voucherNameList, param, new AsyncCallback(this.SetUploadResult), null);
				return context;
			}
			catch (Exception ex)
			{
				logSrv.Error(ex.Message);
				logSrv.Error(ex.StackTrace);
				context.Code = "999";
				context.Message = ex.Message;
				return context;
			}
		}

		private delegate string ExecUploadHandler(FileUpload FileUpload1, IList<string> voucherNameList, object[] args);
		/// <summary>
		/// Runs on the background thread. args[0] goes into the call context under c_u_i_d, and
		/// args[1] becomes HttpContext.Current, so the Request and session lookups below work off
		/// the request thread. An empty result from BeginImport means no error script, so the logs
		/// are prepared; an exception becomes an alert script instead of escaping the delegate.
		/// </summary>
		private string ImportData2(FileUpload FileUpload1, IList<string> voucherNameList, object[] args)
		{
			if (args != null)
			{
				if (args[0] != null)
				{
					System.Runtime.Remoting.Messaging.CallContext.SetData("c_u_i_d", args[0].ToString());
				}
				if (args.Length >= 2)
				{
					if (args[1] != null)
					{
						HttpContext.Current = args[1] as HttpContext;
					}
				}
			}
			ArrayList files = new System.Collections.ArrayList();
			List<OperateLogs> list = new List<OperateLogs>();
			string finishscript = "window.Talert('导入成功！',5);clickok={};";

			try
			{
				finishscript = BeginImport(FileUpload1, ref files, ref list, voucherNameList);
				if (string.IsNullOrEmpty(finishscript) == true)
				{
					finishscript = BeginCalculateLogs(files, list);
				}

				return finishscript;
			}
			catch (Exception ex)
			{
				finishscript = HandleExceptionResult(ex);
				return finishscript;
			}

		}
		/// <summary>
		/// With one log file, its name is used as is. With several, e.g. two failed vouchers, they
		/// are renamed and packed into one tick-stamped zip, and the zip name is reported instead.
		/// With none, the name stays empty.
		/// </summary>
		private string BeginCalculateLogs(ArrayList files, List<OperateLogs> list)
		{
			string logFileName = files.Count > 0 ? files[0].ToString() : string.Empty;
			if (files.Count > 1)
			{

				string zipName = System.DateTime.Now.Ticks.ToString() + "_" + ResourceHelper.GetResourceValue("Account", "Account1178") + ".zip";
				string zipFile = templatePath + "\\" + zipName;
				BuildFileName(files, templatePath, zipFile);
				logFileName = zipName;
			}

			SetCache(cacheNameKey, "OperateLogs", list, false);
			SetCache(cacheNameKey, "FileName", logFileName, false);

			// The finish script opens the import log dialog and shows an information alert if the
			// dialog returns null or cannot be opened.
			string finishscript = "try{window.showModalDialog('SM/DTS/ImportOperateLog.aspx?needlog=false',self,'dialogWidth:540px; dialogHeight:400px;status:no;help:no;center:yes ',function(flag){if(flag==null) {MessageBox.Alert('" + GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null);}});}catch(e){MessageBox.Alert('" + GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null);}";
			return finishscript;
		}
		/// <summary>
		/// Handles each voucher name in list order. Only the last entry, where Count - i is 1,
		/// saves the first posted file to a server path; with names A,B that happens at i = 1. Each
		/// entry is converted to DTOs, tagged and imported while the locks are held. Its
		/// OperateLogs is then added to list, with a failure log file when there are failures. A
		/// non-empty return stops the loop and carries an error script.
		/// </summary>
		private string BeginImport(FileUpload FileUpload1, ref ArrayList files, ref List<OperateLogs> list, IList<string> voucherNameList)
		{
			string importResult = string.Empty;
			string serverExcelFullName = string.Empty;
			string clientSideExcelName = string.Empty;

			//取菜单
			string menuCode = "SYS9102";
			string versionCode = null;
			HttpFileCollection files1 = HttpContext.Current.Request.Files;
			for (int i = 0; i < voucherNameList.Count; ++i)
			{
				string voucherName = voucherNameList[i];
				if (voucherNameList.Count - i == 1)
				{
					FileUpload1.FileName = files1[0].FileName;
					FileUpload1.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(files1[0].FileName, "multiple/form-data", files1[0].InputStream);
					clientSideExcelName = FileUpload1.FileName;
					try
					{
						clientSideExcelName = RequestChecker.GetCleanFileName(clientSideExcelName);
					}
					catch (Exception)
					{
						throw new Exception(ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType"));
					}
					// A name that cleans to empty skips this voucher without saving a file.
					if (string.IsNullOrEmpty(clientSideExcelName))
					{
						continue;
					}
					serverExcelFullName = GetServerExcelFullName(clientSideExcelName);
					FileUpload1.SaveAs(serverExcelFullName);
				}
				string title = string.Empty;
				string funCode = string.Empty;
				IMutex mutex = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMutex;
				if (!string.IsNullOrEmpty(voucherName))
				{
					ImportExportService service = new ImportExportService();
					VoucherType vType = service.GetRecordType(voucherName);
					ImportAndExport import = ImportExportFactory.GetImportExportService(vType, voucherName);
					IList results = null;
					VoucherInfo voucher = null;
					var metaData = service.GetDetaMeta(voucherName, vType);

					if (metaData != null)
					{
						var titleVal = metaData.GetFieldValue("Title");
						if (titleVal != null)
						{
							title = titleVal.ToString();
						}
						var funCodeVal = metaData.GetFieldValue("MenuCode");
						if (funCodeVal != null)
						{
							funCode = funCodeVal.ToString();
						}
					}
					bool isClear = false;
					// IsClear is passed to the Excel transfer; a missing or non-boolean value
					// leaves it false.
					string isClearStr = HttpContext.Current.Request.QueryString["IsClear"];

					if (isClearStr + string.Empty != string.Empty)
					{
						try
						{
							isClear = Convert.ToBoolean(isClearStr);
						}
						catch (Exception)
						{

						}
					}
					try
					{
						// Only the accumulatedspecialad voucher, compared case-insensitively, has
						// its metadata converted against the template before the transfer.
						if (voucherName.ToString().ToLower() == "accumulatedspecialad")
						{
							string templateFullName = string.Empty;
							templateFullName = import.GetTemplate(metaData, vType);
							iAccumulatedSpecialAD.MetaConvertMethod(metaData, serverExcelFullName, templateFullName);
						}
						results = import.TransferExcelToDTOS(metaData, serverExcelFullName, isClear, vType);

					}
					catch (Exception ex)
					{
						importResult = HandleExceptionResult(ex);
						return importResult;
					}
					finally
					{
						// The saved upload is deleted whether or not the transfer succeeded, so it
						// does not stay on disk.
						if (System.IO.File.Exists(serverExcelFullName))
						{
							System.IO.File.Delete(serverExcelFullName);
						}
					}
					OperateLogs operLogs = null;

					//锁定功能
					string _mutextLockKey = menuCode + versionCode;
					// versionCode is null, and string concatenation treats null as empty, so the
					// key is just SYS9102.
					try
					{
						// The URL-level mutex is held only around the import call, and so is the
						// function mutex with code funCode + 01 when both title and menu code are
						// known. Both are released on success and on failure.
						Ufida.T.UIP.MutextManager.RegisterMutex(HttpContext.Current.Request.RawUrl, _mutextLockKey);
						if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(funCode))
						{
							//导入功能也进行提交保存同步控制
							mutex.RegisterFunctionByTask("", funCode + "01", title);
						}
						for (int iresutlt = 0; iresutlt < results.Count; iresutlt++)
						{
							Ufida.T.EAP.Domains.DTO dto0 = results[iresutlt] as Ufida.T.EAP.Domains.DTO;
							if (dto0 != null)
							{
								// Each DTO is marked with Import_SourceType Voucher before saving;
								// items that are not DTOs are left as they are.
								dto0.SetFieldValue("Import_SourceType", "Voucher");
							}
						}
						operLogs = service.ImportData(metaData, voucherName, results, true);

						Ufida.T.UIP.MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, _mutextLockKey);
						if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(funCode))
						{
							mutex.ClearMutex(title, funCode + "01");
						}
					}
					catch (Exception ex)
					{
						importResult = HandleExceptionResult(ex);
						Ufida.T.UIP.MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, _mutextLockKey);
						if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(funCode))
						{
							mutex.ClearMutex(title, funCode + "01");
						}
						return importResult;
					}
					// No log entries with some rows present means every row was accepted.
					// Otherwise, when there are entries, a failure log file is generated. Its bare
					// file name, cut after the last backslash, is kept for zipping and stored in
					// the session.
					if (operLogs.Count == 0 && results.Count != 0)
					{
						if (vType == VoucherType.TC)
						{
							operLogs = ParseOperateLog(voucher, operLogs);
						}
					}
					else
					{
						//生成导入失败日志
						string voucherlogName = string.Empty;
						if (operLogs.Count > 0)
						{
							iAccumulatedSpecialAD.HideMetaColumns(metaData);
							voucherlogName = import.GenerateFailLog(operLogs, vType, metaData);
						}
						// With no failure entries voucherlogName stays empty, and the empty name is
						// not added to files.
						string resultName = voucherlogName.Substring(voucherlogName.LastIndexOf('\\') + 1);
						if (!string.IsNullOrEmpty(resultName))
							files.Add(resultName);
						var session = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session;
						session["FileName"] = resultName;
						if (vType == VoucherType.TC)
						{
							operLogs = ParseOperateLog(voucher, operLogs);
						}
					}
					//设置表头档案名称
					if (metaData != null)
					{
						var itemTile = metaData.GetFieldValue("Title");
						if (itemTile != null)
						{
							operLogs.Title = itemTile.ToString();
						}

					}
					list.Add(operLogs);
					Ufida.T.UIP.MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, _mutextLockKey);
					if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(funCode))
					{
						mutex.ClearMutex(title, funCode + "01");
					}
				}
			}
			return importResult;
		}
		/// <summary>
		/// Completion callback: EndInvoke yields ImportData2's script, which replaces the loading
		/// marker in the importData cache. If this fails, the error is logged and the wait handle
		/// is still closed, leaving the cached value as it was.
		/// </summary>
		private void SetUploadResult(IAsyncResult callBack)
		{
			try
			{
				//需要取消息传递出去的值
				//在导入完成的回调方法中将ajax请求返回的值存储在缓存
				AsyncResult asyncResult = (AsyncResult)callBack;
				ExecUploadHandler changeHandler = (ExecUploadHandler)asyncResult.AsyncDelegate;
				string finishscript = changeHandler.EndInvoke(callBack);
				////能够结束闲置线程
				callBack.AsyncWaitHandle.Close();
				SetCache(_cacheDataKey, _cacheDataKey, finishscript, false);

			}
			catch (Exception ex)
			{
				logSrv.Error(ex.Message);
				logSrv.Error(ex.StackTrace);

				try
				{

					callBack.AsyncWaitHandle.Close();
				}
				catch (Exception e1)
				{

					logSrv.Error(e1.Message);
					logSrv.Error(e1.StackTrace);
				}
			}
		}
		#region 轮循事件
		/// <summary>
		/// Polled by the client. A cached value is returned once and removed, an empty string means
		/// nothing is cached, and a failure returns the exception message as text.
		/// </summary>
		[AjaxMethod]
		public string GetUploadResult()
		{
			try
			{
				object retDTO = base.GetCache(_cacheDataKey, _cacheDataKey, false);
				if (retDTO != null)//判断是否已经导入完成
				{
					RemoveCache(_cacheDataKey, false);
					return retDTO.ToString();
				}
				else
				{
					return string.Empty;
				}

			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}
		#endregion
		#endregion
		public string ThemeName
		{
			get
			{
				if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"] != null)
					return Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"].ToString();
				else
					return "Ufida";
			}
		}

		private readonly Label title1 = new Label() { ID = "title1" };
		private readonly FileUpload UpLoadControl1 = new FileUpload() { ID = "UpLoadControl1" };
		private readonly Button btnImport = new Button() { ID = "btnImport", CssClass = "btn_normal", OnClientClick = "return checkFileInfo();" };
		private IAccumulatedSpecialAD iAccumulatedSpecialAD = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccumulatedSpecialAD;
		IList<string> voucherNameList = new List<string>();
		private string templatePath = string.Empty;
		Ufida.T.EAP.Logging.ILog logSrv = Ufida.T.EAP.Logging.LogManager.GetLogger("UA_ImportData");

		/// <summary>
		/// 打压缩包
		/// </summary>
		private void BuildFileName(ArrayList files, string path, string fName)
		{
			IGranuleLockService lockService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IGranuleLockService;
			bool islocked = true;
			while (islocked)
			{
				string key = "ImportReNameForDialogImport";
				string uuid = null;
				if (lockService.IsLocked(key, out uuid))
				{
					Thread.Sleep(10);
					continue;
				}
				else
				{
					islocked = false;
					lockService.AddLock(key, uuid);
					try
					{
						//去掉文件名前的时间戳前缀
						for (int i = 0; i < files.Count; ++i)
						{
							string orignalName = path + @"\" + files[i].ToString();
							System.IO.FileInfo fi1 = new System.IO.FileInfo(orignalName);
							string newName = path + @"\" + fi1.Name.Substring(fi1.Name.IndexOf("_") + 1);
							if (System.IO.File.Exists(newName))
							{
								System.IO.File.Delete(newName);
							}
							System.IO.File.Move(orignalName, newName);
							//需要替换掉原来的名字
							files[i] = newName;
						}


						if (files.Count > 0)
						{
							Zip.Utility.ZIPPER zip0 = new Zip.Utility.ZIPPER();
							zip0.FolderToZIP = path;
							zip0.FileNamesToZIP = files;
							zip0.FileNameZipped = fName;
							zip0.ZipFiles();
							foreach (var fi in files)
							{
								System.IO.File.Delete((string)fi);
							}
							zip0.Dispose();
						}
					}
					finally
					{
						lockService.ReleaseLock(key);
					}
				}
			}
		}

		/// <summary>
		/// 解析日志，将表头表体放在一起
		/// </summary>
		private OperateLogs ParseOperateLog(VoucherInfo vInfo, OperateLogs oLogs)
		{
			if (oLogs.Count == 1)
			{
				var dto = oLogs[0].Dto;
				object tf = dto.GetFieldValue("TableFrist");
				if (tf != null && Convert.ToBoolean(tf) && vInfo != null)
				{
					OperateLogs newLogs = new OperateLogs();
					newLogs.SucceedCount = oLogs.SucceedCount;
					newLogs.VoucherName = oLogs.VoucherName;
					foreach (TableInfo tInfo in vInfo.Tables)
					{
						var details = Ufida.T.EAP.Domains.DTOHelper.GetChildList(dto, ((Ufida.T.EAP.SystemObject.TongGrid.TableInfo)tInfo).ParentFieldName);
						foreach (Ufida.T.EAP.Domains.DTO dtoDetail in details)
						{
							newLogs.Add(new FailLogDTO(oLogs[0].FailMsg, dtoDetail));
						}
					}
					return newLogs;
				}
			}
			return oLogs;
		}
		protected void HandleException(Exception e)
		{
			Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
		}
		/// <summary>
		/// Passes the exception to the page handler, then picks the text by type name:
		/// DetailMessage for BusinessException, MutexException's MutexMessage, otherwise Message.
		/// </summary>
		private string HandleExceptionResult(Exception ex)
		{
			HandleException(ex);
			string finishscript = string.Empty;
			if (ex.GetType().Name.Equals("BusinessException"))
			{
				finishscript = BuildAlertScript(((BusinessException)ex).DetailMessage);

			}
			else if (ex.GetType().Name.Equals("MutexException"))
			{
				finishscript = BuildAlertScript(((MutexException)ex).MutexMessage);

			}
			else
			{
				finishscript = BuildAlertScript(ex.Message);
			}
			return finishscript;
		}
		/// <summary>
		/// The message is serialized as a JSON string, so quotes and line breaks stay inside the
		/// script literal; null becomes an empty message.
		/// </summary>
		private static string BuildAlertScript(string message)
		{
			return " window.Talert(" + AjaxPro.JavaScriptSerializer.Serialize(message ?? string.Empty) + ", 5);clickok={};";
		}
	}
}
