/*
 * Lists, uploads, downloads and opens file attachments for a record identified by template name,
 * DTO property and associated ID, with detail rows tracked by detail and new-cell IDs. Page_Load
 * reads the query string and picks cloud upload through the OSS service or local upload back to
 * this page. It then dispatches on the m parameter: u, d, o and cloud each run one request handler
 * and stop, while a request without m binds the list and the toolbar. BindAttachmentInfo hides the
 * real attachment IDs behind fresh GUIDs and caches the mapping per user, and GetAttId reverses it
 * for download, open and the Ajax delete. Page_LoadComplete sends the computed fields to the
 * client, so Page_Load must set them first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.IO;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.VoucherExt;
using Ufida.T.EAP.Aop;
using Ufida.T.UIP.Base.ExceptionHandler;
using AjaxPro;
using System.Text;
using Ufida.T.BAP.Web.Base.ObjectInfo;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.Lock.Interface;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base.Contexts;
using System.Web.UI.HtmlControls;
using Ufida.T.EAP.Security.Interfaces;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Web.UI;
using Lanmeria.EAP.RWS.Base;
using System.Collections;
using Ufida.T.EAP.Domains;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.WebControls.PagerControl;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.EAP.OSS.DTO;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using ToolbarItemInfo = Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.VoucherExt
{
    public class Attachments : BasePage
    {
        /// <summary>
        /// Current user, set in Page_Load; BindToolbar and the month-end check read its DataSource
        /// later in the same request.
        /// </summary>
        private UserInfo user;
        protected string templateName;
        protected string dtoProp;
        protected string associateID;
        protected string accessState;
        protected string userName;
        protected string detailId;
        protected string newCellId;
        protected string urlfromsrc;
        /// <summary>
        /// Attachment list kind from the type query value; "2" retitles the page, "9" filters on
        /// the aivoucher source type and changes toolbar rules, "4" filters on an empty source
        /// type.
        /// </summary>
        protected string type;
        protected string mId;
        protected string sysId;
        protected string source;
        /// <summary>
        /// OSS service, assigned only when cloud upload parameters are fetched;
        /// OverProcessUploadRequest calls MoveFileFromTmp on it, so the cloud path depends on that
        /// branch having run.
        /// </summary>
        private IOssBase oss;
        /// <summary>
        /// The fields down to stsToken hold the direct-upload parameters returned by
        /// GetOssUploadParams; in local mode only uploadurl is set, to a URL that posts back to
        /// this page.
        /// </summary>
        protected string aliaccessid;
        protected string uploadurl;
        protected string policy;
        protected string signature;
        protected string dir;
        protected string expire;
        protected string stsToken;
        /// <summary>
        /// 1 when the cloud is published and the option does not allow local attachment upload,
        /// otherwise 0; it selects OSS upload and enables the camera toolbar option.
        /// </summary>
        protected int isSaas;
        /// <summary>
        /// 1 when TemplateName is in the not-used list (currently only BankAccount), which forces
        /// local upload even when isSaas is 1.
        /// </summary>
        protected int isLocalUpload;
        protected int totalPageCount;
        protected int totalCount;
        protected int currPageIndex;

        /// <summary>
        /// Hidden fields carry the query-string values into postbacks, where Page_Load reads them
        /// back instead of the query string.
        /// </summary>
        readonly HiddenField hfTemplateName = new HiddenField
        {
            ID = "hfTemplateName"
        };

        readonly HiddenField hfDtoProp = new HiddenField
        {
            ID = "hfDtoProp"
        };

        readonly HiddenField hfAssociateID = new HiddenField
        {
            ID = "hfAssociateID"
        };

        readonly HiddenField hfAccessState = new HiddenField
        {
            ID = "hfAccessState"
        };

        /// <summary>
        /// Holds the page index last bound, so the upload and cloud handlers rebind the same page.
        /// </summary>
        readonly HiddenField hfCurrPageIndexState = new HiddenField
        {
            ID = "hfCurrPageIndexState"
        };

        readonly HiddenField hfPageCount = new HiddenField
        {
            ID = "hfPageCount"
        };

        readonly HiddenField hfDetailId = new HiddenField
        {
            ID = "hfDetailId"
        };

        readonly HiddenField hfAttType = new HiddenField
        {
            ID = "hfAttType"
        };

        readonly HiddenField hfUrlFromSrc = new HiddenField
        {
            ID = "hfUrlFromSrc"
        };

        readonly HiddenField hfNewCellId = new HiddenField
        {
            ID = "hfNewCellId"
        };

        /// <summary>
        /// Hidden button with the toolbar Delete ID; it is registered but made invisible with a
        /// display:none style.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Delete = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "Delete"
        };

        readonly MultiPage RadMultiPage1 = new MultiPage
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0,
            BorderStyle = Lanmeria.EAP.TSystem.Web.UI.WebControls.BorderStyle.None
        };

        readonly PageView PageView1 = new PageView
        {
            ID = "PageView1"
        };

        readonly PageView PageView2 = new PageView
        {
            ID = "PageView2"
        };

        /// <summary>
        /// Grid and pager results are refilled by BindAttachmentInfo and returned to the client by
        /// Page_LoadComplete and the Ajax pager.
        /// </summary>
        readonly GridViewResult GridView1 = new GridViewResult
        {
            Id = "GridView1"
        };

        readonly PagerResult pagerResult = new PagerResult
        {
            Id = "pagerResult"
        };

        #region 初始化
        /// <summary>
        /// Created once per page instance, when the field initializer runs, and shared by every
        /// handler in the class.
        /// </summary>
        IAttachmentService attachmentService = (IAttachmentService)ServiceFactory.getService();
        /// <summary>
        /// Starts read-only; Page_Load clears it only for an "edit" access state, and the month-end
        /// or organization checks can set it again.
        /// </summary>
        protected bool ReadOnly = true;
        /// <summary>
        /// Physical path of this page file, taken from Request.MapPath in Page_Load after the
        /// service setup succeeds.
        /// </summary>
        protected string filePostUrl = string.Empty;
        /// <summary>
        /// Rows per list page passed to the attachment service; totalCount and totalPageCount come
        /// back from the same call.
        /// </summary>
        protected int pageSize = 6;

        /// <summary>
        /// Adds the hidden fields, the hidden Delete button and a two-view MultiPage before load,
        /// so Page_Load can read and write the hidden field values.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(hfTemplateName);
            AddControls(hfDtoProp);
            AddControls(hfAssociateID);
            AddControls(hfAccessState);
            AddControls(hfCurrPageIndexState);
            AddControls(hfPageCount);
            AddControls(hfDetailId);
            AddControls(hfAttType);
            AddControls(hfUrlFromSrc);//记录附件来源页面
            AddControls(hfNewCellId);

            Delete.AddStyle("display: none");
            AddControls(Delete);

            RadMultiPage1.PageViews.Add(PageView1);
            RadMultiPage1.PageViews.Add(PageView2);
            AddControls(RadMultiPage1);
            PageView1.AddStyle("height: 203px");
        }

        /// <summary>
        /// Each result pairs an Id written as the page expression, such as this.templateName, with
        /// its computed value; fields still null at this point are sent as null. The grid and pager
        /// results go last, before the base implementation runs.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.templateName",
                Text = templateName
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.dtoProp",
                Text = dtoProp
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.associateID",
                Text = associateID
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.accessState",
                Text = accessState
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.MaxSize.ToString()",
                Text = MaxSize.ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.ReadOnly?\"true\":\"false\"",
                Text = ReadOnly ? "true" : "false"
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.dir",
                Text = dir
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.policy",
                Text = policy
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.aliaccessid",
                Text = aliaccessid
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.signature",
                Text = signature
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.uploadurl",
                Text = uploadurl
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.stsToken",
                Text = stsToken
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.isSaas",
                Text = isSaas
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.isLocalUpload",
                Text = isLocalUpload
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.detailId",
                Text = detailId
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.urlfromsrc",
                Text = urlfromsrc
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.newCellId",
                Text = newCellId
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.mId",
                Text = mId
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.sysId",
                Text = sysId
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.source",
                Text = source
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "this.ResolveUrl(\"~/WebHelp/T3Help.htm\")",
                Text = ResolveUrl("~/WebHelp/T3Help.htm")
            });

            context.AddResults(GridView1);
            context.AddResults(pagerResult);

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Upload size limit stored in ViewState so it survives postbacks; it reads 50 until
        /// Page_Load stores a value on the first GET.
        /// </summary>
        protected int MaxSize
        {
            get
            {
                var obj = ViewState["MaxSize"];
                if (obj != null)
                {
                    return Convert.ToInt32(obj);
                }
                return 50;
            }
            set
            {
                ViewState["MaxSize"] = value;
            }
        }

        /// <summary>
        /// Request entry point. Setup errors end processing early, and only a request without m
        /// reaches the list, read-only and toolbar logic.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cache headers are set first so that even error and file responses are not served
            // from the browser history cache.
            ClearCache();
            type = this.Request.QueryString["type"];
            this.hfAttType.Value = type;
            // Only type "2" changes the title; every other value, or a missing one, keeps the page
            // default.
            if(type != null && type == "2")
            {
                this.Page.Title = "图片管理器";
            }
            try
            {
                var attService = ServiceFactory.getService() as IAttachmentService;
                bool isPublishCloud = attService.IsPublishCloud();
                bool isHavAppay = attService.IsAllowLocalUploadAttFromOption();
                // isSaas stays at its default of 0 when the cloud is not published, whatever the
                // local-upload option says.
                if (isPublishCloud)
                {
                    if (isHavAppay)
                    {
                        isSaas = 0;
                    }
                    else
                    {
                        isSaas = 1;
                    }
                }
                user = TPContext.Current.User as UserInfo;
                // A logged-in user supplies the creator name; otherwise the URL-decoded uName
                // query value is used, or an empty string when it is missing.
                if (user != null && !String.IsNullOrWhiteSpace(user.UserID))
                {
                    userName = user.PersonName;
                }
                else
                {
                    userName = this.Request.QueryString["uName"] == null ? string.Empty : Server.UrlDecode(this.Request.QueryString["uName"]);
                }

                List<string> notUsedTemp = new List<string> { "BankAccount" };
                isLocalUpload = notUsedTemp.Contains(Convert.ToString(Request.QueryString["TemplateName"])) ? 1 : 0;
                // Cloud branch: the OSS upload parameters let the client upload straight to object
                // storage, and the cloud handler then records the file. Any exception raised while
                // fetching them goes to the catch below.
                if (isSaas == 1 && isLocalUpload == 0)
                {
                    this.oss = (Ufida.T.EAP.OSS.Interface.IOssBase)ServiceFactory.getService();
                    OssUploadParam o = oss.GetOssUploadParams(true);
                    this.aliaccessid = o.OssAccessKeyId;
                    this.stsToken = o.X_Oss_Security_Token;
                    this.signature = o.Signature;
                    this.policy = o.Policy;
                    this.expire = o.Expire;
                    this.uploadurl = o.UploadUrl;
                    this.dir = o.Key;
                    this.detailId = Request.QueryString["detailId"];
                    this.urlfromsrc = Request.QueryString["urlfromsrc"];
                    this.newCellId = Request.QueryString["newCellId"];
                    this.templateName = this.Request.QueryString["TemplateName"];
                    this.dtoProp = this.Request.QueryString["DTOProp"];
                    this.associateID = this.Request.QueryString["AssociateID"];
                    this.accessState = this.Request.QueryString["AccessState"];
                }
                else
                {
                    // Local branch: uploadurl points back here with m=u, so the browser posts the
                    // file to ProcessUploadRequest; the session ID travels in ASPSESSID alongside
                    // the record values.
                    this.templateName = this.Request.QueryString["TemplateName"];
                    this.dtoProp = this.Request.QueryString["DTOProp"];
                    this.associateID = this.Request.QueryString["AssociateID"];
                    this.accessState = this.Request.QueryString["AccessState"];
                    this.detailId = Request.QueryString["detailId"];
                    this.urlfromsrc = Request.QueryString["urlfromsrc"];
                    this.newCellId = Request.QueryString["newCellId"];
                    var sessionId = TPContext.Current.User.SessionID;
                    this.uploadurl = "Attachments.aspx?m=u&templateName=" + templateName + "&dtoProp=" + dtoProp + "&associateID=" + associateID + "&accessState=" + accessState + "&detailId=" + detailId + "&urlfromsrc=" + urlfromsrc + "&newCellId=" + newCellId + "&ASPSESSID=" + sessionId + "&method=LoadPage";
                }

                this.mId = Request.QueryString["mId"];
                this.sysId = Request.QueryString["sysId"];
                this.source = Request.QueryString["source"];
                // On the first GET a logged-in user gets a fresh persistent forms authentication
                // cookie.
                if (!IsPostBack)
                {
                    if (user != null && !String.IsNullOrWhiteSpace(user.UserID))
                    {
                        var cookie = FormsAuthentication.GetAuthCookie(user.UserName, true);
                        this.Response.SetCookie(cookie);
                    }

                }
            }
            catch (Exception x)
            {
                // Only an OSSException two InnerException levels down with ErrorCode "001" shows
                // its message in a client-side alert; all other exceptions go to the generic
                // handler.
                if (x.InnerException != null && x.InnerException.InnerException != null && x.InnerException.InnerException is OSSException
                    && ((OSSException)x.InnerException.InnerException).ErrorCode == "001")
                {
                    string message = ((OSSException)x.InnerException.InnerException).Message;
                    // Single quotes are escaped because the message is placed inside single-quoted
                    // JavaScript string literals in the script below.
                    message = message.Replace("'", "\\'");
                    if (!ClientScript.IsStartupScriptRegistered(GetType(), "error_js"))
                    {
                        // The script polls with setTimeout until the document is complete, then
                        // uses MessageBox.Alert when it is defined and falls back to Talert.
                        string script = string.Format(@"(function(){{
                                if(document.readyState == 'complete')
                                    {{
                                        if(typeof MessageBox == ""undefined"")
                                             Talert('{0} <br> {1}',3);
                                        else
                                             MessageBox.Alert('{0}','{1}',{2},{3});
                                    }}
                                else
                                    window.setTimeout(arguments.callee,0);
                            }})();",
                            "提示", message, "null", "{Icon:'Information',MultiLine:false}");
                        // The log entry is written only when the script is registered the first
                        // time, under the error_js key.
                        ClientScript.RegisterStartupScript(GetType(), "error_js", script, true);
                        UIPExcLogManager.AddLog("错误:" + x.Message + "\r\n 堆栈:" + x.StackTrace);
                    
                    }
                }
                else
                {
                    ExceptionHandlerFactory.GetExceptionHandler(x).Handle(this);
                }
                // Both error paths stop here, so no handler, list binding or toolbar runs after a
                // setup failure.
                return;
            }

            filePostUrl = Request.MapPath(Request.FilePath);

            // The m value is compared case-insensitively; any value other than u, d, o or cloud
            // skips the handlers and the list and toolbar setup, and the page renders without
            // them.
            string process = Request.QueryString["m"];
            if (!string.IsNullOrEmpty(process))
            {
                if (process.ToLower() == "u")
                {
                    ProcessUploadRequest();
                    // ProcessUploadRequest always ends the response, so this rebind runs only if
                    // that end does not stop the request; it reuses the page index held in the
                    // hidden field.
                    BindAttachmentInfo(string.IsNullOrEmpty(hfCurrPageIndexState.Value) ? 0 : int.Parse(hfCurrPageIndexState.Value));
                    return;
                }
                else if (process.ToLower() == "d")
                {
                    ProcessDownloadRequest();
                    return;
                }
                else if (process.ToLower() == "o")
                {
                    ProcessOpenRequest();
                    return;
                }
                else if (process.ToLower() == "cloud" && OverProcessUploadRequest())
                {
                    BindAttachmentInfo(string.IsNullOrEmpty(hfCurrPageIndexState.Value) ? 0 : int.Parse(hfCurrPageIndexState.Value));
                    Context.Response.StatusCode = 200;
                    return;
                }
            }
            else
            {
                if (!Page.IsPostBack)
                {
                    // First GET: read the record values from the query and copy them into the
                    // hidden fields so postbacks can restore them.
                    this.templateName = this.Request.QueryString["TemplateName"];
                    this.dtoProp = this.Request.QueryString["DTOProp"];
                    this.associateID = this.Request.QueryString["AssociateID"];
                    this.accessState = this.Request.QueryString["AccessState"];
                    this.detailId = Request.QueryString["detailId"];
                    this.urlfromsrc = Request.QueryString["urlfromsrc"];
                    this.newCellId = Request.QueryString["newCellId"];

                    hfTemplateName.Value = templateName;
                    hfDtoProp.Value = dtoProp;
                    hfAssociateID.Value = associateID;
                    hfAccessState.Value = accessState;
                    hfDetailId.Value = detailId;
                    hfUrlFromSrc.Value = urlfromsrc;
                    hfNewCellId.Value = newCellId;
                    var inputMaxSize = Request.QueryString["MaxSize"];
                    int iMaxSize = 50;
                    // A missing or non-numeric MaxSize query value falls back to 50; TryParse sets
                    // the out value to 0 on failure, so the default is assigned again.
                    if (!int.TryParse(inputMaxSize, out iMaxSize))
                    {
                        iMaxSize = 50;
                    }

                    // The host comes from the referrer when one is present, otherwise from the
                    // request URL; a host containing the given fragment limits MaxSize to 1.
                    string host = System.Web.HttpContext.Current.Request.UrlReferrer != null ? System.Web.HttpContext.Current.Request.UrlReferrer.Host : null;
                    if (string.IsNullOrEmpty(host))
                        host = System.Web.HttpContext.Current.Request.Url.Host;
                    if (host.ToLower().Contains("saas-host.example"))
                        iMaxSize = 1;

                    MaxSize = iMaxSize;
                    BindAttachmentInfo();
                }
                else
                {
                    // Postback: the values come back from the hidden fields, because the query
                    // string is not used on this path.
                    this.templateName = hfTemplateName.Value;
                    this.dtoProp = hfDtoProp.Value;
                    this.associateID = hfAssociateID.Value;
                    this.accessState = hfAccessState.Value;
                }

                // Only an access state equal to "edit", ignoring case, allows editing; null, empty
                // or any other value keeps the page read-only.
                if (String.IsNullOrEmpty(accessState) || accessState.ToLower() != "edit")
                {
                    this.ReadOnly = true;
                }
                else
                {
                    this.ReadOnly = false;
                }
                // 月结检查
                if ((ServiceFactory.getService() as IAccount).IsCarryPerioded(user.DataSource))
                {
                    this.ReadOnly = true;
                }
                // BindToolbar runs after ReadOnly is set and may set it to true again when the
                // organization differs.
                BindToolbar();
            }
        }
        #endregion

        //解决页面点击浏览器后退按钮后出现无响应问题（解决History Cache问题）
        /// <summary>
        /// 通过设置Response对象的属性来排除缓存
        /// </summary>
        private void ClearCache()
        {
            // Marks the response as expired a day earlier, with no-cache and no-store, so the
            // browser refetches the page instead of showing a cached copy after Back.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }

        /// <summary>
        /// 绑定页面工具栏
        /// </summary>
        private void BindToolbar()
        {
            // Upload starts disabled; no later step in this method enables it, and the
            // other-organization branch disables it explicitly.
            var uploadToolbarItem = new ToolbarItemInfo
            {
                HasEvent = true,
                Id = "Upload",
                Text = "上传",
                ShortKey = "U",
                Visible = true,
                Enable = false,
                UID = 1
            };

            var downloadToolbarItem = new ToolbarItemInfo
            {
                HasEvent = true,
                Id = "Download",
                Text = "下载",
                ShortKey = "",
                Visible = true,
                Enable = true,
                UID = 4
            };

            var deleteToolbarItem = new ToolbarItemInfo
            {
                Enable = true,
                HasEvent = true,
                Id = "Delete",
                Text = "删除",
                ShortKey = string.Empty,
                Visible = true,
                UID = 2
            };

            var printToolbarItem = new ToolbarItemInfo
            {
                Enable = true,
                HasEvent = true,
                Id = "Print",
                Text = "图片打印",
                ShortKey = string.Empty,
                Visible = true,
                UID = 5
            };

            // The camera button starts hidden; it is shown only in cloud mode when the EAP option
            // AttachmentUseHighCamera equals "1", and never for type "9".
            var gaopaiyiToolbarItem = new ToolbarItemInfo
            {
                Enable = true,
                HasEvent = true,
                Id = "GaoPaiYi",
                Text = "高拍仪",
                ShortKey = string.Empty,
                Visible = false,
                UID = 6
            };
            if (isSaas == 1)
            {
                var accountService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService;
                Ufida.T.SM.AccountInfo.DTO.AccInformationDTO dto = accountService.GetAccountInfo("EAP", "AttachmentUseHighCamera");
                if (dto != null && dto.Value == "1")
                {
                    gaopaiyiToolbarItem.Visible = true;
                }
            }
            if (type == "9") gaopaiyiToolbarItem.Visible = false;

            // Delete and camera are disabled when accessState is empty, or when it is not "edit"
            // and type is not "9". For example, accessState "read" with type "9" keeps them
            // enabled, while accessState "read" with type "2" disables them.
            if (String.IsNullOrEmpty(accessState) || (accessState.ToLower() != "edit" && type!="9"))
            {
                deleteToolbarItem.Enable = false;
                gaopaiyiToolbarItem.Enable = false;
            }

            // A carried-forward (month-end) period disables delete and camera whatever the access
            // state.
            if ((Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount).IsCarryPerioded(user.DataSource))
            {
                deleteToolbarItem.Enable = false;
                gaopaiyiToolbarItem.Enable = false;
            }

            var closeToolbarItem = new ToolbarItemInfo
            {
                Enable = true,
                HasEvent = true,
                Id = "Exit",
                Text = "关闭",
                ShortKey = string.Empty,
                Visible = true,
                UID = 3
            };
            // 判断多组织状态下，聚焦组织是否与单据上组织一致
            // 若不一致则不可编辑(修改/删除/上传)
            bool isSameOrgan = IsSameMultiOrgan();
            // Both branches add the same items in the same order and differ only in what is
            // enabled; print is left out for type "9", and close is always last.
            var toolbarItems1 = new List<ToolbarItemInfo>();
            if (isSameOrgan)
            {
                toolbarItems1.Add(uploadToolbarItem);
                toolbarItems1.Add(downloadToolbarItem);
                toolbarItems1.Add(deleteToolbarItem);
                toolbarItems1.Add(gaopaiyiToolbarItem);
                if (type != "9")
                {
                    toolbarItems1.Add(printToolbarItem);
                }
            }
            else
            {
                uploadToolbarItem.Enable = false;
                deleteToolbarItem.Enable = false;
                gaopaiyiToolbarItem.Enable = false;
                toolbarItems1.Add(uploadToolbarItem);
                toolbarItems1.Add(downloadToolbarItem);
                toolbarItems1.Add(deleteToolbarItem);
                toolbarItems1.Add(gaopaiyiToolbarItem);
                if (type != "9")
                {
                    toolbarItems1.Add(printToolbarItem);
                }
                // A different organization also forces the page read-only, overriding the value
                // set in Page_Load.
                this.ReadOnly = true;
            }
            toolbarItems1.Add(closeToolbarItem);
            var converter = new Ufida.T.BAP.Web.Base.Loader.ToolbarItemConverter();
            // The items are serialized and passed to a startup script that builds the toolbar in
            // toolbarContainer and routes clicks to ToolbarClicked.
            string result = converter.Serialize(toolbarItems1);
            var script1 = "$T.Bap.UI.Toolbar.Create('toolbarContainer','ToolbarClicked',{0});";
            script1 = string.Format(script1, result);
            this.ClientScript.RegisterStartupScript(GetType(), "__toolbar", script1, true);
        }

        /// <summary>
        /// 多组织检查:判断多组织状态下，聚焦组织是否与单据上组织一致
        /// 若不一致则菜单不可编辑(修改/删除/上传)
        /// </summary>
        /// <returns>是否与单据组织一致</returns>
        private bool IsSameMultiOrgan()
        {
            // Only the Inventory template is checked; every other template returns true at the
            // end.
            if (templateName == "Inventory")
            {
                var serviceInventory = ServiceFactory.getService() as Ufida.T.AA.Interface.IInventoryService;
                var svrAccountOption = ServiceFactory.getService() as IAccountOptionService;

                bool isMarket = false;
                // The check applies when any of the three account options (multi-marketing,
                // franchise, or multi-accounting organization) equals "1".
                if (svrAccountOption.GetAccountInfo("APP", "IsMultiMarketing").Value == "1"
                   || svrAccountOption.GetAccountInfo("APP", "APP_Lanmeria_Franchise").Value == "1"
                   // 会计组织聚焦开启的状态下判断
                   || svrAccountOption.GetAccountInfo("SYS", "MultiAccountingOrgan").Value == "1")
                    isMarket = true;

                // The associated ID must parse to a positive integer before the inventory record
                // is loaded; any other value returns true.
                if (!string.IsNullOrWhiteSpace(associateID) & isMarket)
                {
                    int iAssociateID = 0;
                    int.TryParse(associateID, out iAssociateID);
                    if (iAssociateID > 0)
                    {
                        var inventory = serviceInventory.FindById(associateID);

                        if (inventory != null)
                        {
                            UserInfo serviceUserInfo = TPContext.Current.User as UserInfo;
                            // 实体所在的组织与聚焦的不一致的单据不能修改
                            object oMarketOrgID = inventory.GetFieldValue("IdMarketingOrgan");
                            // Returns false only when both the record's marketing organization and
                            // the user's current one are known and their string forms differ; a
                            // missing value on either side counts as the same.
                            if (oMarketOrgID != null && serviceUserInfo != null && serviceUserInfo.CurrentMarketOrg != null && serviceUserInfo.CurrentMarketOrg.ID != null &&
                            oMarketOrgID.ToString() != serviceUserInfo.CurrentMarketOrg.ID.ToString())
                                return false;

                        }
                    }
                }
            }

            return true;
        }
        //绘制附件列表
        private void BindAttachmentInfo()
        {
            // Rebinds at the grid's current page index.
            BindAttachmentInfo(GridView1.PageIndex);
        }

        /// <summary>
        /// Loads one page of attachments, replaces their IDs with new GUIDs, caches the GUID-to-ID
        /// map and fills the grid, the pager and the page-count hidden field.
        /// </summary>
        private void BindAttachmentInfo(int pageIndex)
        {
            hfCurrPageIndexState.Value = pageIndex.ToString();
            currPageIndex = pageIndex;
            IList<AttachmentInfo> attachments = null;
            string DetailId = this.Request.QueryString["detailId"];
            // A detailId query value switches to row-level attachments. Entries from the voucher
            // list read by detailId, otherwise by newCellId when IsNewAddOrDel reports it true,
            // falling back to detailId.
            if (!string.IsNullOrWhiteSpace(DetailId))
            {
                if (hfUrlFromSrc.Value == "voucherlist")
                {
                    attachments = attachmentService.GetDetailAttList(DetailId, pageIndex, pageSize,
                     out totalCount, out totalPageCount);
                }
                else
                {
                    var newCellId = this.Request.QueryString["newCellId"];
                    if (attachmentService.IsNewAddOrDel(newCellId) == true)//判断行上是否有附件
                    {
                        attachments = attachmentService.GetDetailAttList(newCellId, pageIndex, pageSize,
                        out totalCount, out totalPageCount);
                    }
                    else
                    {
                        attachments = attachmentService.GetDetailAttList(DetailId, pageIndex, pageSize,
                         out totalCount, out totalPageCount);
                    }
                }



            }
            else
            {
                // Without a detail ID, a filter is built from the hidden field values, with single
                // quotes doubled inside the N'…' literals, plus an optional SourceType clause
                // chosen by type.
                var condition = new StringBuilder();
                if (!string.IsNullOrEmpty(hfTemplateName.Value))
                {
                    condition.Append("TemplateName=N'").Append(hfTemplateName.Value.Replace("'", "''")).Append("' and ");
                }

                if (!string.IsNullOrEmpty(hfDtoProp.Value))
                {
                    condition.Append("DTOProp=N'").Append(hfDtoProp.Value.Replace("'", "''")).Append("' and ");
                }

                if (!string.IsNullOrEmpty(hfAssociateID.Value))
                {
                    condition.Append("AssociateID=N'").Append(hfAssociateID.Value.Replace("'", "''")).Append("' and ");
                }

                if (type == "9")
                {
                    condition.Append(" (SourceType ='aivoucher' ) ").Append(" and ");
                }
                else if (type == "4")
                {
                    condition.Append(" (SourceType ='' ) ").Append(" and ");
                }

                string conditionstr = condition.ToString();
                // Each clause ends in " and ", so the last five characters are removed. For
                // example, only a template name X gives "TemplateName=N'X'", and with no values at
                // all the condition is empty.
                if (conditionstr.EndsWith(" and "))
                {
                    conditionstr = conditionstr.Substring(0, conditionstr.Length - 5);
                }

                attachments = attachmentService.GetAttachmentList(conditionstr, pageIndex, pageSize,
                    out totalCount, out totalPageCount);
            }
            UserInfo info = TPContext.Current.User as UserInfo;
            var service = ServiceFactory.getService() as ICacheService;
            var templateName = this.Request.QueryString["TemplateName"] ?? "";
            var mapKeyToId = new Dictionary<string, string>();
            var list = new List<AttachmentResponseItem>();
            foreach (var item in attachments)
            {
                // Each listed attachment gets a fresh GUID as its client-side ID; the real ID is
                // kept only in mapKeyToId, so links and delete requests must go through GetAttId.
                var newId = Guid.NewGuid().ToString();
                mapKeyToId.Add(newId, item.ID.ToString());
                item.ID = newId;
                item.TemplateName = templateName;
                list.Add(new AttachmentResponseItem
                {
                    ID = item.ID.ToString(),
                    TemplateName = item.TemplateName,
                    Creater = item.Creater,
                    CreateTime = item.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    FileName = item.FileName,
                    FileType = item.FileType,
                    FileSize = BytesConvert(item.FileSize),
                    Visible = !string.IsNullOrEmpty(accessState) && accessState.ToLower() != "read" || type == "9"
                });
            }
            var timeout = DateTime.Now.AddHours(2);
            // The map is cached at user level for two hours under a key built from template name,
            // organization and user ID, and each binding writes a fresh map under that key.
            var key = "attachment_" + templateName + "_" + info.OrgId + "_" + info.UserID;
            service.SetCache(key, mapKeyToId, Ufida.T.EAP.VCache.CacheLevel.USER, Ufida.T.EAP.Cache.Interface.DataType.DTO, timeout);
            hfPageCount.Value = totalPageCount.ToString();
            GridView1.PageIndex = pageIndex;
            GridView1.DataSource = list;
            GridView1.DataBind();

            pagerResult.PageIndex = pageIndex;
            pagerResult.PageSize = pageSize;
            pagerResult.PageCount = totalPageCount;
        }

        /// <summary>
        /// Turns a client GUID back into the real attachment ID using the cached map for the given
        /// template name; when the map or the key is missing, the input is returned unchanged.
        /// </summary>
        public string GetAttId(string guid,string templateName)
        {
            var ret = guid;
            UserInfo info = TPContext.Current.User as UserInfo;
            var service = ServiceFactory.getService() as ICacheService;
            // The key must be built exactly as in BindAttachmentInfo, or the lookup finds no map.
            var key = "attachment_" + templateName + "_" + info.OrgId + "_" + info.UserID;
            var clientMapKeyToId = service.GetCache<Dictionary<string,string>>(key, Ufida.T.EAP.Cache.Interface.DataType.DTO, Ufida.T.EAP.VCache.CacheLevel.USER);
            if (clientMapKeyToId != null)
            {
                if (clientMapKeyToId.ContainsKey(guid))
                {
                    ret = clientMapKeyToId[guid];
                }
            }

            return ret;
        }

        /// <summary>
        /// Sends an attachment as a file download. A path containing "http" streams from OSS;
        /// otherwise the file is read through the attachment service in BufferLength chunks.
        /// </summary>
        private void ProcessDownloadRequest()
        {
            string id = Request.QueryString["id"];
            string templateName = Request.QueryString["templateName"];
            id = GetAttId(id,templateName);
            var att = attachmentService.GetAttachment(id);
            // An unknown or already-removed ID throws, and the exception leaves this method
            // without the handler below catching it.
            if (att == null)
                throw new Exception("文件已删除或不存在！");
            if (!string.IsNullOrEmpty(att.UploadPath) && att.UploadPath.Contains("http"))
            {
                var oosService = (Ufida.T.EAP.OSS.Interface.IOssBase)ServiceFactory.getService();
                string attFileName = HttpUtility.UrlPathEncode(att.FileName);
                try
                {
                    var item = oosService.GetObjByUri(att.UploadPath);
                    // Remote content is copied in 327,670-byte chunks until Read returns 0.
                    byte[] bt = new byte[327670];
                    int intRead = 0;
                    while ((intRead = item.Read(bt, 0, bt.Length)) > 0)
                    {
                        this.Response.OutputStream.Write(bt, 0, intRead);
                    }

                    this.Response.ContentType = "application/octet-stream";
                    this.Response.AddHeader("Content-Disposition", "attachment;  filename=" + attFileName);
                    item.Close();
                    // Response.End aborts the thread, so the ThreadAbortException is rethrown
                    // rather than passed to the general exception handler below.
                    this.Response.End();
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (Exception x)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(x).Handle(this);
                }
            }
            else
            {
                this.Page.Response.Clear();
                this.Page.Response.BufferOutput = true;
                string attFileName = HttpUtility.UrlPathEncode(att.FileName);
                this.Page.Response.ContentType = "application/octet-stream";
                this.Page.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + attFileName + "\"");
                // Content-Length comes from the stored FileSize rather than from the bytes
                // actually read.
                this.Page.Response.AddHeader("Content-Length", att.FileSize.ToString());
                // Guid.Empty marks "no stream opened", so the finally block closes a stream only
                // when CreateFileContentStream returned one.
                object contentid = Guid.Empty;
                try
                {
                    byte[] buffer = new byte[BufferLength];
                    contentid = attachmentService.CreateFileContentStream(att, false);
                    int len = 0;
                    // Reading stops when ReadFileContent returns 0 or the client disconnects; the
                    // download count is updated after the loop finishes.
                    while (this.Page.Response.IsClientConnected && (len = attachmentService.ReadFileContent(contentid, buffer, 0, BufferLength)) != 0)
                    {
                        this.Page.Response.OutputStream.Write(buffer, 0, len);
                    }
                    attachmentService.UpdateDownloadCount(att.ID.ToString());
                }
                catch (Exception x)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(x).Handle(this);
                }
                finally
                {
                    if (contentid.ToString() != Guid.Empty.ToString())
                        attachmentService.CloseFileContentStream(contentid);
                }
                this.Page.Response.End();
            }
        }

        /// <summary>
        /// 2048 × 100 = 204,800 bytes; used for streaming chunks and as the size limit below which
        /// the open handler reads a file in one call.
        /// </summary>
        private const int BufferLength = 2048 * 100;

        /// <summary>
        /// Detects a byte-order mark: FE FF gives big-endian UTF-16, FF FE not followed by FF gives
        /// UTF-16LE, and EF BB BF gives UTF-8; otherwise null. The input must have at least four
        /// bytes, since four are read by index.
        /// </summary>
        public Encoding GetEncoding(byte[] sytes)
        {
            Encoding reVal = null;
            byte byte1 = sytes[0];
            byte byte2 = sytes[1];
            byte byte3 = sytes[2];
            byte byte4 = sytes[3];
            if (byte1 == 0xfe && byte2 == 0xff)
            {
                // bigendianunicode 
                reVal = Encoding.BigEndianUnicode;
            }
            if (byte1 == 0xff && byte2 == 0xfe && byte3 != 0xff)
            {
                // UTF-16LE 
                reVal = Encoding.Unicode;
            }
            if (byte1 == 0xef && byte2 == 0xbb && byte3 == 0xbf)
            {
                //utf-8 
                reVal = Encoding.UTF8;
            }
            return reVal;
        }

        /// <summary>
        /// Treats content as text when it contains no zero byte; an empty array counts as text.
        /// </summary>
        public bool IsTextFile(byte[] buffer)
        {
            foreach (byte b in buffer)
            {
                if (b == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unit names indexed by the number of divisions by 1024 in BytesConvert.
        /// </summary>
        private static readonly string[] ext = new string[] { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        /// <summary>
        /// Extensions that are always shown as text, checked by substring search on the lower-cased
        /// file type.
        /// </summary>
        private static string txtFileExts = ".txt;.js;.htm;.html;.aspx;.cs;.css;.xml;";

        /// <summary>
        /// Decodes an in-memory file with its BOM encoding or Encoding.Default, and writes it
        /// HTML-encoded inside a wrapping pre block.
        /// </summary>
        private void ProcessTxtFileOpenRequest(byte[] buffer)
        {
            Encoding encoding = GetEncoding(buffer);
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }
            string fileAllText = encoding.GetString(buffer, 0, buffer.Length);
            this.Response.Output.Write("<pre style=\"word-wrap:break-word;\" wrap=\"soft\">");
            this.Response.Output.Write(HttpUtility.HtmlEncode(fileAllText));
            this.Response.Output.Write("</pre>");
        }

        /// <summary>
        /// Streams a stored file into a single string and writes it HTML-encoded inside a pre
        /// block. The encoding is chosen once from the first chunk read.
        /// </summary>
        private void ProcessTxtFileOpenRequest(AttachmentInfo att)
        {
            object contentid = Guid.Empty;
            try
            {
                byte[] buffer = new byte[BufferLength];
                StringBuilder sb = new StringBuilder();
                contentid = attachmentService.CreateFileContentStream(att, false);
                int len = attachmentService.ReadFileContent(contentid, buffer, 0, BufferLength);
                Encoding encoding = GetEncoding(buffer);
                if (encoding == null)
                {
                    encoding = Encoding.Default;
                }
                // Chunks are decoded and appended until the service returns 0 or the client
                // disconnects, and the text is written only after the loop ends.
                while (this.Page.Response.IsClientConnected && len != 0)
                {
                    sb.Append(encoding.GetString(buffer, 0, len));
                    len = attachmentService.ReadFileContent(contentid, buffer, 0, BufferLength);
                }
                this.Response.Output.Write("<pre style=\"word-wrap:break-word;\" wrap=\"soft\">");
                this.Response.Output.Write(HttpUtility.HtmlEncode(sb.ToString()));
                this.Response.Output.Write("</pre>");

            }
            catch (Exception x)
            {
                ExceptionHandlerFactory.GetExceptionHandler(x).Handle(this);
            }
            finally
            {
                if (contentid.ToString() != Guid.Empty.ToString())
                    attachmentService.CloseFileContentStream(contentid);
            }
        }

        /// <summary>
        /// Shows an attachment inline: text is rendered as escaped HTML, other content is sent as
        /// an octet stream with an inline disposition. It always ends the response.
        /// </summary>
        private void ProcessOpenRequest()
        {
            string id = Request.QueryString["id"];
            string templateName = Request.QueryString["templateName"];
            id = GetAttId(id, templateName);
            var attachment = attachmentService.GetAttachment(id);
            // A missing attachment gets a 404 and ends the response before any count or content is
            // touched.
            if (attachment == null)
            {
                this.Page.Response.StatusCode = 404;
                this.Page.Response.StatusDescription = "File Not found.";
                this.Page.Response.End();
                return;
            }
            attachmentService.UpdateViewCount(attachment.ID.ToString());
            this.Page.Response.Clear();
            this.Page.Response.BufferOutput = true;
            this.Page.Title = attachment.FileName;

            // A known text extension skips content sniffing entirely.
            if (txtFileExts.Contains(attachment.FileType.ToLower()))
            {
                ProcessTxtFileOpenRequest(attachment);
            }
            else
            {
                object contentid = Guid.Empty;
                // 取出文件内容的前5个字节接受判断是否是文本文件
                byte[] buffer = new byte[5];
                try
                {
                    contentid = attachmentService.CreateFileContentStream(attachment, false);
                    attachmentService.ReadFileContent(contentid, buffer, 0, 5);
                }
                catch (Exception x)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(x).Handle(this);
                }
                finally
                {
                    if (contentid.ToString() != Guid.Empty.ToString())
                        attachmentService.CloseFileContentStream(contentid);
                }

                // A byte-order mark alone is enough to render the file as text, whatever its size.
                if (GetEncoding(buffer) != null)
                {
                    ProcessTxtFileOpenRequest(attachment);
                }
                // 文件小一点的，直接取出内容，避免分批读数据库
                else if (attachment.FileSize <= BufferLength)
                {
                    byte[] content = attachmentService.GetAttachmentFileContent(attachment.ID.ToString());
                    if (IsTextFile(content))
                    {
                        ProcessTxtFileOpenRequest(content);
                    }
                    else
                    {
                        this.Page.Response.ContentType = "application/octet-stream";
                        string attFileName = HttpUtility.UrlPathEncode(attachment.FileName);
                        this.Page.Response.AddHeader("Content-Disposition", "inline;filename=" + attFileName);
                        this.Page.Response.AddHeader("Content-Length", attachment.FileSize.ToString());
                        this.Page.Response.OutputStream.Write(content, 0, content.Length);
                    }
                }
                else
                {
                    this.Page.Response.ContentType = "application/octet-stream";
                    string attFileName = HttpUtility.UrlPathEncode(attachment.FileName);
                    this.Page.Response.AddHeader("Content-Disposition", "inline;filename=" + attFileName);
                    this.Page.Response.AddHeader("Content-Length", attachment.FileSize.ToString());
                    contentid = Guid.Empty;
                    try
                    {
                        buffer = new byte[BufferLength];
                        contentid = attachmentService.CreateFileContentStream(attachment, false);
                        int len = 0;
                        while (this.Page.Response.IsClientConnected && (len = attachmentService.ReadFileContent(contentid, buffer, 0, BufferLength)) != 0)
                        {
                            this.Page.Response.OutputStream.Write(buffer, 0, len);
                        }
                    }
                    catch (Exception x)
                    {
                        ExceptionHandlerFactory.GetExceptionHandler(x).Handle(this);
                    }
                    finally
                    {
                        if (contentid.ToString() != Guid.Empty.ToString())
                            attachmentService.CloseFileContentStream(contentid);
                    }
                }
            }
            this.Page.Response.End();
        }

        /// <summary>
        /// Handles a local upload posted under the form field "file". It creates the attachment
        /// record first, then writes the content, and removes the record if writing fails. The
        /// response ends even when no file was posted.
        /// </summary>
        private void ProcessUploadRequest()
        {
            var uploadFile = this.Page.Request.Files["file"];
            if (uploadFile != null)
            {
                AttachmentInfo attachment = new AttachmentInfo();
                attachment.TemplateName = this.Page.Request.QueryString["TemplateName"];
                attachment.DTOProp = this.Page.Request.QueryString["DTOProp"];
                attachment.AssociateID = this.Page.Request.QueryString["AssociateID"];
                attachment.Creater = userName;
                attachment.CreateTime = DateTime.Now;
                attachment.FileName = uploadFile.FileName;
                try
                {
                    // 防止XSS注入导致弹窗
                    attachment.FileName = RequestChecker.GetCleanFileName(attachment.FileName);
                }
                catch
                {
                    throw new Exception(ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType"));
                }
                // The type is taken from the original upload name, not from the cleaned name.
                attachment.FileType = Path.GetExtension(uploadFile.FileName);
                attachment.FileSize = uploadFile.ContentLength;
                attachment.FileContent = null;
                attachment.ViewCount = 0;
                attachment.DownloadCount = 0;
                attachment.DetailID = this.Request.QueryString["newCellId"];

                // Without a new-cell ID the file attaches to the record. Otherwise the detail
                // row's existing attachments are copied to the new cell when IsNewAddOrDel is
                // false, and the file is then added against detailId. The newCellId and detailId
                // fields were filled from the query in Page_Load.
                if (string.IsNullOrWhiteSpace(attachment.DetailID))
                {
                    attachmentService.UploadAttachment(attachment);
                }
                else
                {
                    //修复从列表页面进入编辑 点击图片后 保存 再在编辑页面点击图片 出现的递归行头bug
                    if (attachmentService.IsNewAddOrDel(newCellId) == false)
                    {
                        attachmentService.Copy(detailId, newCellId);
                    }
                    attachmentService.NewAddAtt(attachment, this.Request.QueryString["detailId"]);
                }
                bool sererror = false;
                object contentid = Guid.Empty;
                try
                {
                    // The stream is opened in write mode (true) for the record just created, and
                    // the posted input stream is copied in BufferLength chunks.
                    contentid = attachmentService.CreateFileContentStream(attachment, true);
                    byte[] buffer = new byte[BufferLength];
                    int len = 0;
                    while ((len = uploadFile.InputStream.Read(buffer, 0, BufferLength)) != 0)
                    {
                        attachmentService.WriteFileContent(contentid, buffer, 0, len);
                    }
                    this.Page.Response.StatusCode = 200;
                }
                catch (Exception)
                {
                    this.Page.Response.StatusCode = 500;
                    this.Page.Response.StatusDescription = "保存文件出错。";
                    sererror = true;
                }
                finally
                {
                    if (contentid.ToString() != Guid.Empty.ToString())
                        attachmentService.CloseFileContentStream(contentid);
                }
                // On a write failure the record created above is deleted, so a 500 reply leaves no
                // entry without content.
                if (sererror)
                {
                    attachmentService.DeleteAttachment(attachment.ID.ToString());
                }
            }
            this.Page.Response.End();
        }

        //附件增加上传到云端的处理
        private bool OverProcessUploadRequest()
        {
            string fileNameFull = this.Page.Request.QueryString["fileName"];//根据当前获取的附件名称存储到云端
            try
            {
                // 防止XSS注入导致弹窗
                fileNameFull = RequestChecker.GetCleanFileName(fileNameFull);
            }
            catch
            {
                throw new Exception(ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType"));
            }
            // The stored object name is a lower-case GUID plus the original extension, taken from
            // the last dot, so user file names never become object keys.
            string fileName = Guid.NewGuid().ToString().ToLower() + fileNameFull.Substring(fileNameFull.LastIndexOf("."));
            string modulecode = this.Page.Request.QueryString["sysId"];
            string bizcode = this.Page.Request.QueryString["mId"];
            // 需兼容UA插件mId为空的情况,暂时取TemplateName替代Bizcode
            if (string.IsNullOrEmpty(bizcode))
            {
                string templateName = this.Page.Request.QueryString["TemplateName"];
                if (!string.IsNullOrEmpty(templateName))
                {
                    var svrVoucherType = ServiceFactory.getService() as IVoucherTypeService;
                    bizcode = svrVoucherType.GetBizCodeByVoucherName(templateName);
                }
                else
                {
                    bizcode = "unkownbizcode";
                }
            }
            // 兼容UA插件Modulecode为空的情况,暂时取bizcode的字母部分替代Modulecode
            if (string.IsNullOrEmpty(modulecode))
            {
                if (!string.IsNullOrEmpty(bizcode) && bizcode != "unkownbizcode")
                {
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("[a-zA-Z]+");
                    modulecode = r.Match(bizcode).Value;
                }
                else
                {
                    modulecode = "unkownmodulecode";
                }
            }
            string source = this.Page.Request.QueryString["source"];
            string resType = GetResType(Path.GetExtension(fileName).ToLower());
            // For the eleinvoice source, PDF and OFD files are filed under the invoice type
            // instead of the extension-based type.
            if (!string.IsNullOrEmpty(source) && source.ToLower() == "eleinvoice")
            {
                string ext = Path.GetExtension(fileName);
                ext = string.IsNullOrEmpty(ext) ? ext : ext.ToLower();
                if (ext == ".pdf" || ext == ".ofd")
                    resType = "invoice";
            }
            string attachmentUrl = oss.MoveFileFromTmp(fileNameFull, modulecode, bizcode, resType, fileName);
            //保存附件信息
            string fileExt = Path.GetExtension(fileNameFull);//重新覆盖指定扩展名
            // fileSize is parsed with long.Parse, so a missing or non-numeric value throws before
            // the record is created.
            long fileSize = long.Parse(this.Page.Request.QueryString["fileSize"]);
            var attachment = new AttachmentInfo
            {
                TemplateName = this.Page.Request.QueryString["TemplateName"],
                DTOProp = this.Page.Request.QueryString["DTOProp"],
                AssociateID = this.Page.Request.QueryString["AssociateID"],
                Creater = userName,
                CreateTime = DateTime.Now,
                FileName = fileNameFull,
                FileType = fileExt,
                FileSize = fileSize,
                FileContent = null,
                ViewCount = 0,
                DownloadCount = 0,
                UploadPath = attachmentUrl,
                DetailID = this.Page.Request.QueryString["newCellId"],
                SourceType = this.Page.Request.QueryString["sourceType"]
            };
            // Same record or detail-row branching as ProcessUploadRequest, with UploadPath holding
            // the OSS URL instead of stored content.
            if (string.IsNullOrWhiteSpace(attachment.DetailID))
            {
                attachmentService.UploadAttachment(attachment);
            }
            else
            {
                //修复从列表页面进入编辑 点击图片后 保存 再在编辑页面点击图片 出现的递归行头bug
                if (attachmentService.IsNewAddOrDel(newCellId) == false)
                {
                    attachmentService.Copy(detailId, newCellId);
                }
                attachmentService.NewAddAtt(attachment, this.Request.QueryString["detailId"]);
            }
            return true;
        }

        /// <summary>
        /// 根据文件扩展名获取OSS文件类型
        /// </summary>
        /// <param name="ext">文件扩展名，小写</param>
        /// <returns></returns>
        public string GetResType(string ext)
        {
            string reType = "doc";
            ext = string.IsNullOrEmpty(ext) ? ext : ext.ToLower();
            switch (ext)
            {
                case ".jpg":
                case ".gif":
                case ".png":
                case ".bmp":
                case ".jpeg":
                case ".svg":
                case ".webp":
                case ".tiff":
                    reType = "pic";
                    break;
                default:
                    break;
            }
            return reType;
        }

        //SaaS版本，附件列表分页按钮响应函数
        [AjaxMethod]
        public PageLoadContext Pager_Click()
        {
            string commandArgument = Request["commandArgument"];
            int pageIndex = int.Parse(Request["pageIndex"]);
            int pageCount = int.Parse(Request["pageCount"]);
            return ProcessPostData(new Action<PageLoadContext>(ctx =>
            {
                Pager_Click_Inner(ctx, commandArgument, pageIndex, pageCount);
            }));
        }

        //SaaS版本，附件列表分页按钮响应函数-inner function
        private void Pager_Click_Inner(PageLoadContext ctx, string commandArgument, int pageIndex, int pageCount)
        {
            int currPageIndex = pageIndex;
            switch (commandArgument)
            {
                case "First":
                    BindAttachmentInfo(0);
                    break;
                case "Next":
                    BindAttachmentInfo(currPageIndex + 1);
                    break;
                case "Prev":
                    BindAttachmentInfo(currPageIndex - 1);
                    break;
                case "Last":
                    BindAttachmentInfo(pageCount - 1);
                    break;
                default:
                    BindAttachmentInfo(0);
                    break;
            }

            // Earlier results are cleared so the Ajax response carries only the grid and pager,
            // without the replace-text values from page load.
            ctx.Results.Clear();
            ctx.ReplaceTextResults.Clear();

            ctx.AddResults(GridView1);
            ctx.AddResults(pagerResult);
        }

        //SaaS版本，附件列表删除单行按钮响应函数
        [AjaxMethod]
        public object Del_Click(List<AttachmentRequestItem> items, string hfNewCellIdValue, string hfDetailIdValue)
        {
            var delids = new List<string>();
            foreach (var item in items)
            {
                var testid = GetAttId(item.AttachmentId, item.TemplateName);
                if (!delids.Contains(testid))
                {
                    delids.Add(testid);
                }
            }
            DeleteAttInRows(delids, hfNewCellIdValue, hfDetailIdValue);
            return "删除成功";
        }

        /// <summary>
        /// Returns the service's affected-row count, or 1 for the detail-row path when
        /// IsNewAddOrDel is not true. Without a detail ID the records are deleted outright.
        /// </summary>
        private int DeleteAttInRows(List<string> delIdList, string hfNewCellIdValue, string hfDetailIdValue)
        {
            int effect = 0;
            if (string.IsNullOrWhiteSpace(hfDetailIdValue))
            {
                effect = attachmentService.DeleteAttachment(delIdList);
            }
            else
            {
                var needDel = attachmentService.IsNewAddOrDel(hfNewCellIdValue);
                if (needDel == false)//不存在copy
                {
                    // With a detail ID and IsNewAddOrDel false, the copy call receives the IDs
                    // being deleted along with the detail and new-cell IDs.
                    attachmentService.Copy(hfDetailIdValue, hfNewCellIdValue, delIdList);
                }
                // When IsNewAddOrDel is true, the IDs are passed to UpdateAttStatus instead of
                // being deleted.
                if (needDel == true)//本来已经存在的删除
                {
                    effect = attachmentService.UpdateAttStatus(delIdList);
                }
                else
                {
                    effect = 1;//新添加的直接删除
                }

            }
            return effect;
        }

        /// <summary>
        /// Formats a size with the unit from the ext array; zero or negative sizes return an empty
        /// string.
        /// </summary>
        public string BytesConvert(long bytes)
        {
            if (bytes <= 0)
                return string.Empty;
            var level = 0;

            // Integer division truncates at each step. For example, 3,000,000 gives 2929 at level
            // 1, then 2 at level 2, so the result is "2 MB".
            while (bytes > 1024)
            {
                bytes /= 1024;
                level += 1;
            }

            // A value never divided (1024 or less) is still divided once and labelled KB, so such
            // sizes always show KB rather than B.
            if (level == 0)
            {
                bytes /= 1024;
                level += 1;
            }

            return Math.Round((decimal)bytes, 2) + " " + ext[level];
        }

    }
}
