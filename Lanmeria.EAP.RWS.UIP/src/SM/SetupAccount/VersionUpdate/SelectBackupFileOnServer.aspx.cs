/*
 * Backs a server-side file browser used to pick a backup archive. LoadTreeNode is called through
 * AjaxPro with a path and returns tree nodes: drive letters for "root", and otherwise the
 * subdirectories (non-leaf) followed by the zip files (leaf) of that path. IsLocal decides on each
 * call whether the listing comes from this machine, through Environment and IServerUtility, or
 * from the IUpdate service; it does so by reading the backup configuration table from IBack.
 * Page_Load hands the starting BackPath and a localized string to client script and registers the
 * type so the Ajax method can be called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Collections;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Account.Interface;
using System.IO;
using Ufida.T.EAP.AccountUpdate;
using System.Data;
using Ufida.T.SM.UIP;
using Ufida.T.EAP.UIP.Base;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.UIP.Base.ExceptionHandler;
using Lanmeria.TP.Web.App;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.ServerUtility;
using AopBase = Ufida.T.EAP.Aop;
namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount.VersionUpdate
{
    /// <summary>
    /// AjaxNamespace sets the client-side name under which AjaxPro exposes this page's Ajax
    /// methods.
    /// </summary>
    [AjaxNamespace("BackupFileOnServer")]
    public class SelectBackupFileOnServer : Ufida.T.EAP.UIP.Base.BasePage
    {
        readonly Button btnOK = new Button()
        {
            ID = "btnOK",
            CssClass = "btn_normal big",
            OnClientClick = "return ReturnPathValue();",
            AccessKey = "o"
        };
        readonly Button btnCancel = new Button()
        {
            ID = "btnCancel",
            CssClass = "btn_normal big",
            OnClientClick = "return Cancel();",
            AccessKey = "c"
        };

        private string _seperate = "\\";
        /// <summary>
        /// Both services come from the same parameterless ServiceFactory.getService call. back is
        /// cast directly, so it throws if the service is not an IBack. serverDir uses "as", so it
        /// becomes null if the service is not an IUpdate.
        /// </summary>
        private IBack back = (IBack)AopBase.ServiceFactory.getService();
        private IUpdate serverDir = AopBase.ServiceFactory.getService() as IUpdate;
        /// <summary>
        /// Assigned in LoadTreeNode before any directory or zip listing; nothing else in this class
        /// sets it.
        /// </summary>
        private IServerUtility serverUtility;

        protected override void Page_PreLoad()
        {         
            btnOK.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            btnOK.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(btnOK);

            btnCancel.Text = this.GetGlobalResourceObject("Common", "CommonCancel");
            btnCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(btnCancel);
        }

          protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Account.Account2014",
                Text = this.GetGlobalResourceObject("Account", "Account2014")
            });

            base.Page_LoadComplete(context);
        }

          protected void Page_Load(object sender, EventArgs e)
        {
            // Stops the browser from caching the dialog response.
            Response.Expires = -1;
            try
            {
                if (!Page.IsPostBack)
                {
                    // BackPath is read only on the first request. It is JavaScript-string-encoded
                    // so that quotes and backslashes in the path are escaped inside the generated
                    // var backPath='...' literal.
                    string BackPath = Request.QueryString["BackPath"];
                    BackPath = HttpUtility.JavaScriptStringEncode(BackPath);

                    ClientScript.RegisterClientScriptBlock(GetType(), "__path", "var backPath='" + BackPath + "';", true);

                }

                // Registered on every request, postbacks included, so the Account2006 text is
                // available to client script.
                ClientScript.RegisterClientScriptBlock(GetType(), null, "var Account2006='" + ResourceHelper.GetResourceValue("Account", "Account2006") + "'", true);
                // Registers this type with AjaxPro so the page's client script can call
                // LoadTreeNode.
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(GetType());
            }
            catch(Exception ex)
            {
                // Any failure during load is passed to the exception handler chosen for that
                // exception, which handles it against this page.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
          }

          /// <summary>
          /// A backpath of "root" yields the drive list. Any other value is treated as a directory
          /// path; for example, "C:" becomes "C:\" before listing.
          /// </summary>
          [AjaxMethod]
          public List<TreeNodeInfo> LoadTreeNode(string backpath)
          {
              if (backpath == "root")
              {
                  return LoadLogicalDrive();
              }
              serverUtility = AopBase.ServiceFactory.getService() as IServerUtility;
              string path = backpath + "\\";
              DirectoryInfo serverdirInfo = new DirectoryInfo(path);
              // IsLocal is called here for directories and again below for zip files, so each
              // LoadTreeNode call reads the configuration table twice.
              bool isLocal = this.IsLocal();
              try
              {
                  //目录
                  Dictionary<string, string> dicDir = new Dictionary<string, string>();
                  if (isLocal)
                  {
                      IList<DirectoryInfo> fileSystemInfo;
                          fileSystemInfo = serverUtility.GetDirectoryInfoList(path);
                          foreach (var item in fileSystemInfo)
                          {
                              // Hidden entries are skipped by checking the text of the attribute
                              // flags for "Hidden". A name already present is not added again, so
                              // the dictionary keeps the first full path seen for each name.
                              if (!item.Attributes.ToString().Contains(FileAttributes.Hidden.ToString()) && !dicDir.ContainsKey(item.Name))
                              {
                                  dicDir.Add(item.Name, item.FullName);
                              }
                          }

                  }
                  else
                  {
                      // In the non-local case, the IUpdate service returns the name-to-full-path
                      // dictionary directly.
                      dicDir = serverDir.GetDirectoryInfoList(path);
                  }
                  TreeNodeInfo tni = null;
                  List<TreeNodeInfo> lstnodeinfo = new List<TreeNodeInfo>();
                  // Directory nodes are added first as non-leaf nodes, each with its name as Text
                  // and its full path as Value.
                  if (dicDir != null && dicDir.Count > 0)
                  {
                      foreach (string str in dicDir.Keys)
                      {
                          tni = new TreeNodeInfo();
                          tni.Text = str;
                          tni.Value = dicDir[str];
                          tni.IsLeaf = false;
                          lstnodeinfo.Add(tni);
                      }
                  }

                  //压缩文件
                  IList<FileInfo> zipfileSystemInfo = null;
                  Dictionary<string, string> dicFile = null;

                  if (IsLocal())
                  {
                      // dicFile stays null when this returns null or an empty list, and then no
                      // file nodes are added.
                      zipfileSystemInfo = serverUtility.GetZipFileInfos(path);
                      if (zipfileSystemInfo != null && zipfileSystemInfo.Count > 0)
                      {
                          dicFile = new Dictionary<string, string>();
                          foreach (var item in zipfileSystemInfo)
                          {
                              if (!item.Attributes.ToString().Contains(FileAttributes.Hidden.ToString()) && !dicFile.ContainsKey(item.Name))
                              {
                                  dicFile.Add(item.Name, item.FullName);
                              }
                          }
                      }
                  }
                  else
                  {
                      dicFile = serverDir.GetZipFileInfos(path);
                  }

                  // Zip files are appended after all directories as leaf nodes, again with name as
                  // Text and full path as Value.
                  if (dicFile != null && dicFile.Count > 0)
                  {
                      foreach (string key in dicFile.Keys)
                      {
                          tni = new TreeNodeInfo();
                          tni.Text = key;
                          tni.Value = dicFile[key];
                          tni.IsLeaf = true;
                          lstnodeinfo.Add(tni);
                      }
                  }

                  return lstnodeinfo;
              }
              catch(Exception ex)
              {
                  // On any error, the message and stack trace are logged and the method returns
                  // null rather than a partial list.
                  UIPLogManager.Log(ex.Message);
                  UIPLogManager.Log(ex.StackTrace);
              }
              return null;
          }

          /// <summary>
          /// Treats the browser as local when the configuration table has no rows, or when the
          /// IsLocal column of the first row converts to true. Only the first row is read.
          /// </summary>
          private bool IsLocal()
          {
              DataTable config = new DataTable();
              config = back.GetConfigTable();
              //未设置或是本服务器设置
              if (config.Rows.Count <= 0 || Convert.ToBoolean(config.Rows[0]["IsLocal"]))
              {
                  return true;
              }
              else
              {
                  return false;
              }
          }

          /// <summary>
          /// 获取逻辑驱动
          /// </summary>
          /// <returns>逻辑驱动列表</returns>
          private List<TreeNodeInfo> LoadLogicalDrive()
          {
              // lstDrive stays null if no drives are found, and LoadTreeNode then returns null for
              // "root".
              List<TreeNodeInfo> lstDrive = null;
              string[] drives = new string[50];

              if (IsLocal())
              {
                  drives = Environment.GetLogicalDrives();

                  if (drives.Length != 0)
                  {
                      lstDrive = new List<TreeNodeInfo>();

                      for (int i = 0; i < drives.Length; i++)
                      {
                          try
                          {
                              TreeNodeInfo tni = null;

                              // GetDriveType is a Win32 call made through PlatformInvokeKernel32.
                              // Drives of any type other than 2 or 3 are skipped.
                              int driveType = PlatformInvokeKernel32.GetDriveType(drives[i]);

                              //固定磁盘或可移动磁盘
                              if (driveType == 2 || driveType == 3)
                              {
                                  tni = new TreeNodeInfo();

                                  // The first two characters give the drive name; for example,
                                  // "C:\" becomes "C:". This is used as both Text and Value, so
                                  // LoadTreeNode later appends a backslash to it.
                                  string drive = drives[i].Substring(0, 2);

                                  //排除虚拟磁盘A:
                                  if (drive == "A:")
                                  {
                                      continue;
                                  }

                                  tni.Text = drive;
                                  tni.Value = drive;
                                  tni.IsLeaf = false;

                                  lstDrive.Add(tni);
                              }
                          }
                          catch (Exception ex)
                          {
                              // An error on one drive is logged, and the loop moves on to the next
                              // drive.
                              UIPLogManager.Log(ex.Message.ToString());
                          }
                      }
                  }
              }
              else
              {
                  //获取服务器盘符列表
                  Dictionary<string, string> serverDriveDic = serverDir.GetServerDirectory();

                  // The remote drive names are the keys of the dictionary returned by
                  // GetServerDirectory, copied into the drives array.
                  if (serverDriveDic != null)
                  {
                      drives = new string[serverDriveDic.Count];

                      serverDriveDic.Keys.CopyTo(drives, 0);
                  }

                  if (drives.Length != 0)
                  {
                      lstDrive = new List<TreeNodeInfo>();

                      for (int i = 0; i < drives.Length; i++)
                      {
                          try
                          {
                              TreeNodeInfo tni = null;

                              tni = new TreeNodeInfo();

                              // The same two-character trimming and A: exclusion apply as in the
                              // local branch, but there is no drive-type filter, so every other
                              // drive the service reports is listed.
                              string drive = drives[i].Substring(0, 2);

                              //排除虚拟磁盘A:
                              if (drive == "A:")
                              {
                                  continue;
                              }

                              tni.Text = drive;
                              tni.Value = drive;
                              tni.IsLeaf = false;

                              lstDrive.Add(tni);
                          }
                          catch (Exception ex)
                          {
                              UIPLogManager.Log(ex.Message.ToString());
                          }
                      }
                  }
              }
              // Returns the drive nodes in the order they were reported, or null when there were
              // none to list.
              return lstDrive;
          }
    }
}
