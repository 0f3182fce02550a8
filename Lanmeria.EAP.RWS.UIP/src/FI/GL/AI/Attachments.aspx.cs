/*
 * Serves a page that uploads, lists, opens and deletes attachments filed under template GL0150,
 * each also linked to a record in the voucher attachment service. Page_Load checks the current
 * user and, when isSaas is 1, fetches upload signing values that Page_LoadComplete writes into the
 * page's placeholders. The query value m picks a path: "u" and "cloud" register an uploaded file,
 * "o" sends a stored file back, and "deletejpg" clears the current user's attachments. With no m,
 * the page binds one list page and builds its toolbar. Paging state rides in hidden fields, and
 * the AjaxPro methods page or delete without a full postback.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Interfaces;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.FI.GL.AI.ViewModel;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Smart.Web.UI.WebControls.SmartGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Base.Loader;
using Ufida.T.BAP.Web.Base.ObjectInfo;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.CodingRuleUI;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Base;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.CommonInterface.SystemManagement.Account;
using Ufida.T.EAP.Criteria;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Data.Criteria;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.EAP.FileHandle.Interface;
using Ufida.T.EAP.OSS.DTO;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Print.PrintDTO;
using Ufida.T.EAP.Reports.WinExcel;
using Ufida.T.EAP.UIP_RWS;
using Ufida.T.EAP.UTEST.TestExport;
using Ufida.T.EAP.UTEST.TestImport;
using Ufida.T.EAP.Utils.Net;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.Utils.UBFTreeMenu;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.QueryService;
using Ufida.T.EAP.WebControl.Tree;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.PagerControl;
using Ufida.T.EAP.Workflow.DTO;
using Ufida.T.EAP.Workflow.Interface;
using Ufida.T.FI.Base;
using Ufida.T.FI.Web;
using Ufida.T.GL.DTO.AI;
using Ufida.T.GL.DTO.AP;
using Ufida.T.GL.Interface;
using ToolbarItemInfo = Ufida.T.EAP.DataStruct.Context.ToolbarItemInfo;
using ToolbarItemConverter = Ufida.T.EAP.DataStruct.Context.ToolbarItemConverter;
using Ufida.T.GL.Interface.AI;
using Ufida.T.IGL.TriggerInterface.AP;
using Ufida.T.IGL.TriggerInterface.GL;
using Ufida.T.QRPrint;
using Ufida.T.SA.DTO.SA0080;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.TPTools.Base;
using Ufida.T.UFIDA.TopPortal.Entity;
using Ufida.T.UFIDA.TopPortal.Service;
using Ufida.T.UIP.Base.ExceptionHandler;
using SelsaRo.UBF.Sys.Database;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI
{
    /// <summary>
    /// Every control this page uses is built in code as a field below and added in Page_PreLoad, so
    /// the field IDs are the names client script and postbacks see.
    /// </summary>
    public class Attachments : BasePage
    {
        /// <summary>
        /// Resolved once per page instance. The as cast leaves it null if the factory returns
        /// something that is not an IAttachmentService.
        /// </summary>
        private IAttachmentService attachmentService = ServiceFactory.getService() as IAttachmentService;    //新主数据服务

        /// <summary>
        /// Starts true. Page_Load clears it only when accessState is "edit" and the account check
        /// does not force it back, and Page_LoadComplete sends it to the page as "true" or "false".
        /// </summary>
        protected bool ReadOnly = true;
        /// <summary>
        /// 204800 = 200 × 1024 bytes. It is the chunk size for every read and write of file
        /// content, and the size limit up to which ProcessOpenRequest loads a whole file into
        /// memory.
        /// </summary>
        private const int BufferLength = 204800;//定义没次读取的块大小为200kb

        private UserInfo user;
        /// <summary>
        /// Physical path of this page, filled in Page_Load after the user checks pass.
        /// </summary>
        protected string filePostUrl = string.Empty;
        /// <summary>
        /// Selects the branch in Page_Load: 1 fetches upload parameters and assigns oss, and any
        /// other value builds uploadurl from query values instead.
        /// </summary>
        public int isSaas = 1;  //是否在线协同

        public string helpUrl = "https://help.example/helpfiles/Cloud/StdPro/WebHelp/TPlusHelp.htm#navigate=IN/invoice/UploadInvoice.htm";


        /// <summary>
        /// Values identifying the owning record and the caller's access level, read from the query
        /// on first load and restored from hidden fields on postback.
        /// </summary>
        protected string templateName;
        protected string dtoProp;
        protected string associateID;
        protected string accessState;
        protected string userName;
        /// <summary>
        /// Assigned only in the isSaas == 1 branch of Page_Load, yet both upload handlers call it,
        /// so those modes depend on that branch having run.
        /// </summary>
        private IOssBase oss;
        /// <summary>
        /// 文件上传配置信息
        /// </summary>
        protected string aliaccessid;
        /// <summary>
        /// These upload values come from OssUploadParam in Page_Load. Each one except expire is
        /// copied into the page in Page_LoadComplete.
        /// </summary>
        protected string uploadurl;
        protected string policy;
        protected string signature;
        protected string dir;
        protected string expire;
        protected string stsToken;

        /// <summary>
        /// PageView1 and PageView2 are the two views placed, in that order, into RadMultiPage1 in
        /// Page_PreLoad.
        /// </summary>
        readonly PageView PageView2 = new PageView
        {
            ID = "PageView2"
        };


        /// <summary>
        /// The four hidden fields from here down keep template name, DTO property, associate ID and
        /// access state across postbacks: Page_Load writes them on first load and reads them back
        /// on postback.
        /// </summary>
        readonly HiddenField hfTemplateName = new HiddenField
        {
            ID = "hfTemplateName",

        };


        readonly HiddenField hfDtoProp = new HiddenField
        {
            ID = "hfDtoProp",

        };


        readonly HiddenField hfAssociateID = new HiddenField
        {
            ID = "hfAssociateID",

        };


        readonly HiddenField hfAccessState = new HiddenField
        {
            ID = "hfAccessState",

        };


        /// <summary>
        /// Zero-based page index written by BindAttachmentInfo. The upload modes treat an empty
        /// value as page 0, while Pager_Click parses it directly.
        /// </summary>
        readonly HiddenField hfCurrPageIndexState = new HiddenField
        {
            ID = "hfCurrPageIndexState",

        };


        /// <summary>
        /// Page count from the last bind, used by Pager_Click for the "Last" command.
        /// </summary>
        readonly HiddenField hfPageCount = new HiddenField
        {
            ID = "hfPageCount",

        };


        /// <summary>
        /// Added to the page but hidden with display:none in Page_PreLoad.
        /// </summary>
        readonly Button Delete = new Button
        {
            ID = "Delete",

        };



        /// <summary>
        /// SelectedIndex 0 shows PageView1, because PageView1 is added to PageViews before
        /// PageView2.
        /// </summary>
        readonly MultiPage RadMultiPage1 = new MultiPage
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0,
            BorderStyle = BorderStyle.None,

        };

        readonly PageView PageView1 = new PageView
        {
            ID = "PageView1"
        };
        /// <summary>
        /// Bound in BindAttachmentInfo and sent to the client from both Page_LoadComplete and
        /// Pager_Click_Inner. Its first column is hidden when IsCarryPerioded is true.
        /// </summary>
        readonly GridViewResult GridView1 = new GridViewResult
        {
            Id = "GridView1",
        };
        /// <summary>
        /// Receives index, size and count from BindAttachmentInfo so the client pager matches the
        /// grid.
        /// </summary>
        readonly PagerResult pagerResult = new PagerResult
        {
            Id = "pagerResult"
        };

        readonly CheckBox CheckedRow = new CheckBox
        {
            ID = "CheckedRow",

        };



        /// <summary>
        /// The four pager links share CommandName "Page" and carry First, Prev, Next or Last, which
        /// both Pager_Click methods switch on.
        /// </summary>
        readonly LinkButton LinkButton5 = new LinkButton
        {
            ID = "LinkButton5",
            CommandName = "Page",
            CommandArgument = "First",
            ToolTip = "第一页",
        };


        readonly LinkButton LinkButton1 = new LinkButton
        {
            ID = "LinkButton1",
            CommandArgument = "Prev",
            CommandName = "Page",
            ToolTip = "上一页",
        };


        readonly Label lblCurrPageIndex = new Label
        {
            ID = "lblCurrPageIndex",

        };


        readonly Label Label2 = new Label
        {
            ID = "Label2",

        };


        readonly LinkButton LinkButton6 = new LinkButton
        {
            ID = "LinkButton6",
            CommandName = "Page",
            CommandArgument = "Next",
            ToolTip = "下一页",
        };


        readonly LinkButton LinkButton3 = new LinkButton
        {
            ID = "LinkButton3",
            CommandArgument = "Last",
            CommandName = "Page",
            ToolTip = "最后一页",
        };

        /// <summary>
        /// Enabled states and labels come from currPageIndex and totalPageCount as they stand when
        /// this runs. With both at their initial 0, First and Prev are disabled, the labels read
        /// "1" and "0", and Next and Last stay enabled because 0 != -1.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(hfTemplateName);

            AddControls(hfDtoProp);

            AddControls(hfAssociateID);

            AddControls(hfAccessState);

            AddControls(hfCurrPageIndexState);

            AddControls(hfPageCount);

            // The Delete button must exist in the page for client script, so it is added but kept
            // hidden.
            Delete.AddStyle("display: none");
            AddControls(Delete);

            RadMultiPage1.PageViews.Add(PageView1);

            RadMultiPage1.PageViews.Add(PageView2);
            AddControls(RadMultiPage1);

            PageView1.AddStyle("height: 403px");

            AddControls(CheckedRow);

            // First and Prev are disabled only on page index 0.
            LinkButton5.Enabled = currPageIndex != 0;
            AddControls(LinkButton5);

            LinkButton1.Enabled = currPageIndex != 0;
            AddControls(LinkButton1);

            // The label is one-based: an index of 2 shows "3".
            lblCurrPageIndex.Text = (currPageIndex + 1).ToString();
            AddControls(lblCurrPageIndex);

            Label2.Text = totalPageCount.ToString();
            AddControls(Label2);

            // Next and Last are disabled on the final page: with totalPageCount 5, an index of 4
            // disables both.
            LinkButton6.Enabled = currPageIndex != totalPageCount - 1;
            AddControls(LinkButton6);

            LinkButton3.Enabled = currPageIndex != totalPageCount - 1;
            AddControls(LinkButton3);
        }

        /// <summary>
        /// Each ReplaceTextResult uses its Id as the literal placeholder text to replace, such as
        /// "this.dir", and its Text as the value. Changing an Id means changing the matching
        /// placeholder.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(
                new ReplaceTextResult()
                {
                    Id = "this.templateName",
                    Text = templateName
                });
            context.AddResults(
                new ReplaceTextResult()
                {
                    Id = "this.dtoProp",
                    Text = dtoProp
                });
            context.AddResults(
                new ReplaceTextResult()
                {
                    Id = "this.associateID",
                    Text = associateID
                });
            context.AddResults(
                new ReplaceTextResult()
                {
                    Id = "this.accessState",
                    Text = accessState
                });
            // MaxSize is sent as a decimal string, so the cloud host cap in Page_Load appears as
            // "1".
            context.AddResults(
                new ReplaceTextResult()
                {
                    Id = "this.MaxSize.ToString()",
                    Text = MaxSize.ToString()
                });
            // Lower-case "true" or "false", so the replaced text can be used directly as a script
            // literal.
            context.AddResults(
                new ReplaceTextResult()
                {
                    Id = "this.ReadOnly",
                    Text = ReadOnly == true ? "true" : "false"
                });
            // When isSaas is not 1 these upload values are never assigned and go out as null,
            // except uploadurl, which is built from the query.
            context.AddResults(
                   new ReplaceTextResult()
                   {
                       Id = "this.dir",
                       Text = dir
                   });
            context.AddResults(
                 new ReplaceTextResult()
                 {
                     Id = "this.policy",
                     Text = policy
                 });
            context.AddResults(
                 new ReplaceTextResult()
                 {
                     Id = "this.aliaccessid",
                     Text = aliaccessid
                 });
            context.AddResults(
                 new ReplaceTextResult()
                 {
                     Id = "this.signature",
                     Text = signature
                 });
            context.AddResults(
                 new ReplaceTextResult()
                 {
                     Id = "this.uploadurl",
                     Text = uploadurl
                 });
            context.AddResults(
                 new ReplaceTextResult()
                 {
                     Id = "this.stsToken",
                     Text = stsToken
                 });

            context.AddResults(
                  new ReplaceTextResult()
                  {
                      Id = "this.isSaas",
                      Text = isSaas
                  });
            context.AddResults(
                new ReplaceTextResult()
                {
                    Id = "this.helpUrl",
                    Text = helpUrl
                });


            // The grid and pager results are added after the text replacements and before the base
            // class finishes the context.
            context.AddResults(this.GridView1);
            context.AddResults(this.pagerResult);

            base.Page_LoadComplete(context);
        }



        //指定最大的上传文件数量
        protected int MaxSize
        {
            // Backed by ViewState so the value from the first load survives postbacks. When it was
            // never set, the limit is 10.
            get
            {
                object value = ViewState["MaxSize"];
                if (value != null)
                {
                    return Convert.ToInt32(value);
                }
                else
                {
                    return 10;
                }
            }
            set
            {
                ViewState["MaxSize"] = value;
            }
        }

        /// <summary>
        /// Rows per page requested from the attachment service in BindAttachmentInfo.
        /// </summary>
        protected int pageSize = 10;


        /// <summary>
        /// Runs in this order: cache headers, user checks, upload parameters, the auth cookie on
        /// first GET, then dispatch on the m query value. Any failure before the dispatch ends the
        /// request handling in the catch block.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs first so every response, including the alert-and-close responses below, carries
            // the no-cache headers.
            ClearCache();
            try
            {
                // User may be null, and later steps branch on that. UploadData, however, reads
                // user.UserID without a check.
                user = (UserInfo)TPContext.Current.User;
                if (user != null)
                {
                    // A user without OrgId, or with OpenCloudAppState 0, gets a startup script
                    // that alerts once the document is complete and closes the window. The return
                    // skips everything below, including the m modes.
                    if (string.IsNullOrEmpty(user.OrgId) || user.OpenCloudAppState == 0)
                    {
                        String script =
                            "\r\n                            document.onreadystatechange = function () {\r\n                                if (document.readyState =='complete') {\r\n                                    alert('此功能需要开通云企业才能使用');\r\n                                    window.close();\r\n                                }\r\n                            }\r\n                        "
                            ;
                        this.Page.ClientScript
                            .RegisterStartupScript(this.GetType(), "aaa",
                                script, true);
                        return;
                    }
                }

                // Without a user, the display name comes from the uName query value, URL-decoded
                // then HTML-encoded. A missing value gives an empty name.
                if (user != null)
                {
                    userName = user.PersonName;
                }
                else
                {
                    userName = this.Page.Request.QueryString["uName"] == null
                        ? String.Empty
                        : HttpInterceptor.HtmlEncode(Server.UrlDecode(this.Page.Request.QueryString["uName"]));
                }

                // 进行isSaas判断
                if (isSaas == 1)
                {
                    //获取上传配置信息
                    oss = ServiceFactory.getService() as IOssBase;
                    // Requests the upload parameters and copies them into the page fields. dir
                    // takes the parameter's Key.
                    OssUploadParam ossUploadParam = oss.GetOssUploadParams(true);
                    aliaccessid = ossUploadParam.OssAccessKeyId;
                    stsToken = ossUploadParam.X_Oss_Security_Token;
                    signature = ossUploadParam.Signature;
                    policy = ossUploadParam.Policy;
                    expire = ossUploadParam.Expire;
                    uploadurl = ossUploadParam.UploadUrl;
                    dir = ossUploadParam.Key;
                }
                else
                {
                    // The HTML-encoded query values are concatenated into a relative URL that
                    // calls back into this page with m=u.
                    templateName = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["TemplateName"]);
                    dtoProp = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["DTOProp"]);
                    associateID = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["AssociateID"]);
                    accessState = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["AccessState"]);
                    uploadurl = "Attachments.aspx?m=u&templateName=" + templateName + "&dtoProp=" + dtoProp + "&associateID=" + associateID + "&accessState=" + accessState;
                }

                // Only on the first GET with a known user: FormsAuthentication issues a persistent
                // auth cookie for user.UserName, and it is set on the response.
                if (!IsPostBack)
                {
                    if (user != null)
                    {
                        //TP8.2添加Cookie信息
                        HttpCookie tpAuthCookie = FormsAuthentication.GetAuthCookie(user.UserName, true);
                        Response.SetCookie(tpAuthCookie);
                    }

                }


            }
            catch (Exception ex)
            {
                // An exception whose message contains this exact text gets the alert-and-close
                // script instead of the generic handler. Either way the method returns.
                if (ex.Message != null && ex.Message.IndexOf("调用的目标发生了异常") >= 0)
                {
                    String script =
                        "\r\n                            document.onreadystatechange = function () {\r\n                                if (document.readyState =='complete') {\r\n                                    alert('当前账号不是云平台账号或不在云企业中，请联系账套主管在【协同办公】->【邀请同事】菜单中将当前账号邀请进云企业！');\r\n                                    window.close();\r\n                                }\r\n                            }\r\n                        "
                        ;
                    this.Page.ClientScript
                        .RegisterStartupScript(this.GetType(), "aaa",
                            script, true);
                    return;
                }
                // Other exceptions go to the shared handler. The return keeps the mode dispatch
                // from running on a failed setup.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }


            filePostUrl = this.Page.Request.MapPath(this.Page.Request.FilePath);
            // m is HTML-encoded and compared lower-cased, so "U" and "u" both select upload.
            var mode = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["m"]);
            if (!string.IsNullOrEmpty(mode))
            {
                // After an upload, the list is rebound at the page index kept in the hidden field,
                // with an empty field meaning page 0.
                if (mode.ToLower() == "u")
                {
                    //AOP处理上传文件
                    ProcessUploadRequest();

                    //刷新页面
                    BindAttachmentInfo(string.IsNullOrEmpty(this.hfCurrPageIndexState.Value) ? 0 : int.Parse(this.hfCurrPageIndexState.Value));
                }
                else if (mode.ToLower() == "o")
                {
                    //打开文件
                    ProcessOpenRequest();
                }
                else if (mode.ToLower() == "cloud")
                {
                    //AOP处理上传文件
                    OverProcessUploadRequest();

                    //刷新页面
                    BindAttachmentInfo(string.IsNullOrEmpty(this.hfCurrPageIndexState.Value) ? 0 : int.Parse(this.hfCurrPageIndexState.Value));
                }
                else if (mode.ToLower() == "deletejpg")
                {
                    // Clears the current user's voucher attachments and binds nothing.
                    IGLAIVoucherAttachmentService service = ServiceFactory.getService() as IGLAIVoucherAttachmentService;
                    service.DeleteAttachmentbyCurrentUser();
                }
            }
            else
            {
                // With no m, the first request reads the query while postbacks restore from the
                // hidden fields.
                if (!this.Page.IsPostBack)
                {
                    // isfirst=true clears the current user's voucher attachments before the list
                    // is bound below.
                    if (this.Page.Request.QueryString["isfirst"] != null && this.Page.Request.QueryString["isfirst"] == "true")
                    {
                        IGLAIVoucherAttachmentService service = ServiceFactory.getService() as IGLAIVoucherAttachmentService;
                        service.DeleteAttachmentbyCurrentUser();
                    }

                    // action=pdf only switches the help link to the PDF help page.
                    if (this.Page.Request.QueryString["action"] != null && this.Page.Request.QueryString["action"] == "pdf")
                    {
                        this.helpUrl = "https://help.example/helpfiles/Cloud/StdPro/WebHelp/TPlusHelp.htm#navigate=IN/invoice/UploadPdfInvoice.htm";
                    }



                    // Query values are HTML-encoded and mirrored into hidden fields so the
                    // postback branch can restore them.
                    templateName = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["TemplateName"]);
                    dtoProp = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["DTOProp"]);
                    associateID = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["AssociateID"]);
                    accessState = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["AccessState"]);
                    this.hfTemplateName.Value = templateName;
                    this.hfDtoProp.Value = dtoProp;
                    this.hfAssociateID.Value = associateID;
                    this.hfAccessState.Value = accessState;
                    // A missing or non-numeric MaxSize gives 10: "abc" gives 10, "5" gives 5.
                    string strMaxSize = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["MaxSize"]);
                    int maxSize = 10;
                    // TryParse leaves 0 on failure, so the explicit reset to 10 is needed.
                    if (!int.TryParse(strMaxSize, out maxSize))
                    {
                        maxSize = 10;
                    }

                    // The host is taken from the referrer when there is one, otherwise from this
                    // request's own URL.
                    String hostName = HttpContext.Current.Request.UrlReferrer != null
                        ? HttpContext.Current.Request.UrlReferrer.Host
                        : String.Empty;
                    if (String.IsNullOrEmpty(hostName))
                    {
                        hostName = HttpContext.Current.Request.Url.Host;
                    }

                    // A host name containing a particular cloud domain caps the limit at 1,
                    // whatever the query asked: MaxSize=5 from that host becomes 1.
                    if (hostName.ToLower().Contains("cloudhost.example"))
                    {
                        maxSize = 1;
                    }

                    // The limit is stored in ViewState first, then page 0 of the list is bound.
                    MaxSize = maxSize;
                    BindAttachmentInfo();
                }
                else
                {
                    templateName = this.hfTemplateName.Value;
                    dtoProp = this.hfDtoProp.Value;
                    associateID = this.hfAssociateID.Value;
                    accessState = this.hfAccessState.Value;
                }


                // ReadOnly is false only when accessState equals "edit", ignoring case. A null,
                // empty or other value keeps it true.
                if (String.IsNullOrEmpty(this.accessState) || this.accessState.ToLower() != "edit")
                
                    this.ReadOnly = true;
                else
                    ReadOnly = false;


                // This runs after the edit check, so IsCarryPerioded returning true overrides it:
                // the first grid column is hidden and the page is forced read-only.
                if (user != null && (ServiceFactory.getService() as IAccount).IsCarryPerioded(user.DataSource))
                {
                    this.GridView1.Columns[0].Visible = false;
                    ReadOnly = true;
                }

                // The toolbar is rebuilt on every request in this branch, postbacks included.
                BindToolbar();
            }

        }

        /// <summary>
         /// 清除客户端缓存
         /// </summary>
        private void ClearCache()
        {
            // Sets both absolute and relative expiry one day in the past, plus no-cache and
            // no-store, so browsers and proxies do not reuse an earlier copy of this page.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }

        /// <summary>
        /// Builds four toolbar item descriptions, but only Upload and Exit go into the list. That
        /// list is serialized by ToolbarItemConverter into a startup script call.
        /// </summary>
        private void BindToolbar()
        {
            ToolbarItemInfo toolbarItemInfo = new ToolbarItemInfo();
            toolbarItemInfo.HasEvent = true;
            toolbarItemInfo.Id = "Upload";
            toolbarItemInfo.Text = "上传";
            toolbarItemInfo.ShortKey = "U";
            toolbarItemInfo.Visible = true;
            toolbarItemInfo.Enable = false;
            toolbarItemInfo.UID = 1;

            ToolbarItemInfo toolbardownloadItemInfo = new ToolbarItemInfo();
            toolbardownloadItemInfo.HasEvent = true;
            toolbardownloadItemInfo.Id = "Download";
            toolbardownloadItemInfo.Text = "下载";
            toolbardownloadItemInfo.ShortKey = "";
            toolbardownloadItemInfo.Visible = true;
            toolbardownloadItemInfo.Enable = true;
            toolbardownloadItemInfo.UID = 4;

            ToolbarItemInfo toolbardelItemInfo = new ToolbarItemInfo();
            toolbardelItemInfo.Enable = false;
            toolbardelItemInfo.HasEvent = true;
            toolbardelItemInfo.Id = "Delete";
            toolbardelItemInfo.Text = "删除";
            toolbardelItemInfo.ShortKey = string.Empty;
            toolbardelItemInfo.Visible = false;
            toolbardelItemInfo.UID = 2;
            if (String.IsNullOrEmpty(this.accessState))
                toolbardelItemInfo.Enable = false;
            else if (this.accessState.ToLower() != "edit")
                toolbardelItemInfo.Enable = false;

            if (user != null && (ServiceFactory.getService() as IAccount).IsCarryPerioded(user.DataSource))
            {
                toolbardelItemInfo.Enable = false;
            }

            ToolbarItemInfo toolbarExitItemInfo = new ToolbarItemInfo();
            toolbarExitItemInfo.Enable = true;
            toolbarExitItemInfo.HasEvent = true;
            toolbarExitItemInfo.Id = "Exit";
            toolbarExitItemInfo.Text = "关闭";
            toolbarExitItemInfo.ShortKey = string.Empty;
            toolbarExitItemInfo.Visible = true;
            toolbarExitItemInfo.UID = 3;

            // modifyState is fixed at 1, so Upload is always added, followed by Exit.
            var modifyState = 1;
            List<ToolbarItemInfo> toolbarItems = new List<ToolbarItemInfo>();

            if (modifyState != 0)
            {
                toolbarItems.Add(toolbarItemInfo);
            }

            toolbarItems.Add(toolbarExitItemInfo);

            AjaxPro.IJavaScriptConverter cvtToolBar = new ToolbarItemConverter();
            string itemsStr = cvtToolBar.Serialize(toolbarItems);
            // {0} is replaced by the serialized item array. The call targets the container id
            // toolbarContainer with the callback name ToolbarClicked.
            string script = "$T.Bap.UI.Toolbar.Create('toolbarContainer','ToolbarClicked',{0});";

            script = string.Format(script, itemsStr);
            // ClientScript ignores a second registration with the same type and key, so this
            // script is emitted once per response.
            ClientScript.RegisterStartupScript(GetType(), "__toolbar", script, true);
        }

        private void BindAttachmentInfo()
        {
            // This overload always binds page 0.
            int pageIndex = GridView1.PageIndex;
            BindAttachmentInfo(0);
        }

        /// <summary>
        /// Filled by the service's out parameters in BindAttachmentInfo and read by Page_PreLoad
        /// for the pager links.
        /// </summary>
        protected int totalPageCount = 0; //总共页数
        protected int totalCount;
        protected int currPageIndex = 0;
        private void BindAttachmentInfo(int pageIndex)
        {
            // The index is stored in the hidden field and field before querying, so later
            // postbacks and the pager know the current page.
            this.hfCurrPageIndexState.Value = pageIndex.ToString();
            this.currPageIndex = pageIndex;
            // Fetches one page of up to pageSize rows. The total row and page counts come back
            // through the out parameters.
            UFTable attachmentListTable = (ServiceFactory.getService() as IGLAIVoucherAttachmentService).GetAttachmentTableForView(pageIndex, pageSize, out totalCount, out totalPageCount);
            this.hfPageCount.Value = totalPageCount.ToString();
            GridView1.PageIndex = pageIndex;

            // Each row becomes an AttachmentResponseItem. A DBNull column becomes "", and the
            // column names must match those the service returns.
            var attachmentInfoList = attachmentListTable.DataTable.AsEnumerable().Select(item => new AttachmentResponseItem
            {
                ID = item.IsNull("Id") ? "" : item["Id"].ToString(),
                Creater = item.IsNull("Creater") ? "" : item["Creater"].ToString(),
                CreateTime = item.IsNull("CreateTime") ? "" : item["CreateTime"].ToString(),
                FileName = item.IsNull("FileName") ? "" : item["FileName"].ToString(),
                FileType = item.IsNull("FileType") ? "" : item["FileType"].ToString(),
                TemplateName = item.IsNull("TemplateName") ? "" : item["TemplateName"].ToString(),
                ScanResultName = item.IsNull("ScanResultName") ? "" : item["ScanResultName"].ToString(),
                ErrorMessage = item.IsNull("ErrorMessage") ? "" : item["ErrorMessage"].ToString()
            });

            // ToList materializes the rows before DataBind.
            GridView1.DataSource = attachmentInfoList.ToList();
            GridView1.DataBind();

            // The pager gets the same index and size the service was queried with.
            this.pagerResult.PageIndex = pageIndex;
            this.pagerResult.PageSize = pageSize;
            this.pagerResult.PageCount = totalPageCount;
        }

        /// <summary>
        /// 对字节进行格式化
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public string BytesConvert(double bytes)
        {
            // Divides by 1024 while the value is above 1024, counting the steps. A value that
            // never divides is divided once more so it shows in KB. Examples: 500 gives "0.49 KB",
            // 1024 gives "1 KB", 3145728 gives "3 MB".
            int i = 0;
            while (bytes > 1024)
            {
                bytes /= 1024;
                i++;
            }
            if (i == 0)
            {
                bytes = bytes / 1024;
                i++;
            }
            // The number is rounded to two decimals, and the division count indexes EXT for the
            // unit.
            return Math.Round((decimal)bytes, 2).ToString() + " " + EXT[i];
        }


        //文件大小单位
        private static readonly string[] EXT = new string[] {
            "B","KB","MB","GB","TB","PB","EB","ZB","YB"
        };

        /// <summary>
        /// 制定文件格式
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private ImageFormat GetImgFormat(string FileName)
        {
            // The extension is taken from the last dot, lower-cased. A name with no dot, or whose
            // only dot is its first character such as ".jpg", returns Jpeg without touching
            // Response.ContentType.
            string fileExt = FileName.ToLower();
            int startPos = fileExt.LastIndexOf(".");
            if (startPos > 0)
            {
                fileExt = fileExt.Substring(startPos, fileExt.Length - startPos);
            }

            if (FileName == String.Empty || startPos <= 0)
                return ImageFormat.Jpeg;

            // Each case also sets Response.ContentType as a side effect. Unknown extensions fall
            // to the image/jpeg default.
            switch (fileExt)
            {
                case ".jpeg":
                case ".jpg":
                    Response.ContentType = "image/jpeg";
                    return ImageFormat.Jpeg;
                case ".gif":
                    Response.ContentType = "image/gif";
                    return ImageFormat.Gif;
                case ".png":
                    Response.ContentType = "image/png";
                    return ImageFormat.Jpeg;
                case ".bmp":
                    Response.ContentType = "image/jpeg";
                    return ImageFormat.Jpeg;
                default:
                    Response.ContentType = "image/jpeg";
                    return ImageFormat.Jpeg;
            }
        }

        /// <summary>
        /// 将文本装换为HTML
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static String FormatPlainTextAsHtml(String s)
        {

            // Null gives null. Otherwise the writer overload fills a StringBuilder through a
            // StringWriter.
            if (s == null) return null;

            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);

            FormatPlainTextAsHtml(s, sw);

            return sb.ToString();
        }

        /// <summary>
        /// 对文本中特殊符号进行编码并输出
        /// </summary>
        /// <param name="s"></param>
        /// <param name="output"></param>
        private static void FormatPlainTextAsHtml(String s, TextWriter output)
        {

            if (s == null) return;

            // Walks the text character by character: "a  b\r\n<c>" becomes "a &nbsp;b<br
            // />&lt;c&gt;", since \r is dropped, \n becomes <br /> and only a repeated space
            // becomes &nbsp;.
            int len = s.Length;
            char prevChar = '\0';

            for (int i = 0; i < len; i++)
            {

                char ch = s[i];

                switch (ch)
                {

                    case '\n':
                        output.Write("<br />");
                        break;

                    case '\r':
                        break;

                    // Only the second and later spaces in a run become &nbsp;. prevChar also
                    // tracks dropped \r characters, so a space after \r stays plain.
                    case ' ':
                        if (prevChar == ' ') output.Write("&nbsp;");
                        else output.Write(' ');
                        break;

                    case '\"':
                        output.Write("&quot;");
                        break;

                    case '&':
                        output.Write("&amp;");
                        break;

                    case '<':
                        output.Write("&lt;");
                        break;

                    case '>':
                        output.Write("&gt;");
                        break;

                    default:
                        // Characters 160–255 become decimal entities with invariant digits, so 'é'
                        // (233) becomes "&#233;". All other characters are written unchanged.
                        if (ch >= 160 && ch < 256)
                        {
                            output.Write("&#");
                            output.Write(((int)ch).ToString(NumberFormatInfo.InvariantInfo));
                            output.Write(';');
                        }
                        else output.Write(ch);
                        break;
                }

                prevChar = ch;

            }

        }

        /// <summary>
        /// 根据字节码判断字节的编码
        /// </summary>
        /// <param name="sytes"></param>
        /// <returns></returns>
        public Encoding GetEncoding(byte[] sytes)
        {
            // Needs at least four bytes: a shorter array throws IndexOutOfRangeException. The
            // result is null when no byte order mark is found.
            Encoding fileEncoding = null;

            byte zero = sytes[0];
            byte one = sytes[1];
            byte two = sytes[2];
            byte three = sytes[3];


            // Checks the standard byte order marks: FE FF gives big-endian UTF-16, FF FE not
            // followed by FF gives little-endian UTF-16, and EF BB BF gives UTF-8.
            if ((zero == 0xfe) && (one == 0xff))
            {
                fileEncoding = System.Text.Encoding.BigEndianUnicode;

            }

            if ((zero == 0xff) && (one == 0xfe) && (two != 0xff))
            {
                fileEncoding = System.Text.Encoding.Unicode;

            }

            if (zero == 0xef && one == 0xbb && two == 0xbf)
            {
                fileEncoding = Encoding.UTF8;
            }

            return fileEncoding;
        }

        /// <summary>
        /// 判断文本是否为文本文件
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public bool IsTextFile(byte[] buffer)
        {
            // Treats any zero byte as binary. An empty buffer counts as text.
            foreach (byte bytch in buffer)
            {
                if (bytch == 0x00)
                {
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// 获取流的encoding
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="defaultEncoding"></param>
        /// <returns></returns>
        public Encoding GetEncoding(Stream stream, Encoding defaultEncoding)
        {
            // A null stream or one shorter than two bytes returns defaultEncoding. Otherwise the
            // result comes from the byte overload and is null, not defaultEncoding, when no mark
            // matches.
            Encoding fileEncoding = defaultEncoding;
            if (stream != null && stream.Length >= 2)
            {
                byte zero = 0;
                byte one = 0;
                byte two = 0;
                byte three = 0;
                // Seek returns the new position, so origPos is 0 and the stream is left at its
                // start after the probe.
                long origPos = stream.Seek(0, SeekOrigin.Begin);
                stream.Seek(0, SeekOrigin.Begin);

                // Bytes the stream lacks stay 0: a two-byte stream FF FE becomes FF FE 00 00 and
                // is detected as little-endian UTF-16.
                zero = Convert.ToByte(stream.ReadByte());
                one = Convert.ToByte(stream.ReadByte());
                if (stream.Length >= 3)
                {
                    two = Convert.ToByte(stream.ReadByte());
                }
                if (stream.Length >= 4)
                {
                    three = Convert.ToByte(stream.ReadByte());
                }

                stream.Seek(origPos, SeekOrigin.Begin);

                fileEncoding = GetEncoding(new Byte[] { zero, one, two, three });
            }

            return fileEncoding;
        }

        /// <summary>
        /// 处理打开文本文件的请求
        /// </summary>
        /// <param name="buffer"></param>
        private void ProcessTxtFileOpenRequest(Byte[] buffer)
        {

            // Without a byte order mark the text is decoded with Encoding.Default. The buffer must
            // hold at least four bytes for GetEncoding.
            Encoding encoding = GetEncoding(buffer);
            if (encoding == null)
            {
                encoding = System.Text.Encoding.Default;
            }
            string strBuffer = encoding.GetString(buffer, 0, buffer.Length);

            // The whole text is HTML-encoded inside a wrapping <pre>, so markup in the file is
            // shown as text.
            Response.Output.Write("<pre style=\"word-wrap:break-word;\" wrap=\"soft\">");
            Response.Output.Write(HttpUtility.HtmlEncode(strBuffer));
            Response.Output.Write("</pre>");

        }

        /// <summary>
        /// 处理打开文本文件的请求
        /// </summary>
        /// <param name="att"></param>
        private void ProcessTxtFileOpenRequest(AttachmentInfo att)
        {
            // A boxed Guid.Empty marks that no stream is open yet. The finally block compares
            // ToString values because != on two boxed objects would compare references.
            object fileStreamID = Guid.Empty;
            {
                try
                {
                    // Reads in 200 KB chunks. The encoding is chosen once, from the first chunk's
                    // byte order mark, and used for all chunks.
                    byte[] buffer = new byte[BufferLength];
                    StringBuilder strBuffer = new StringBuilder();

                    fileStreamID = attachmentService.CreateFileContentStream(att, false);

                    int bytesRead = attachmentService.ReadFileContent(fileStreamID, buffer, 0, BufferLength);
                    Encoding encoding = GetEncoding(buffer);
                    if (encoding == null)
                    {
                        encoding = System.Text.Encoding.Default;
                    }

                    // Stops at a zero-length read or when the client disconnects. All text is
                    // collected before anything is written, so memory grows with file size.
                    while (this.Page.Response.IsClientConnected && bytesRead != 0)
                    {
                        strBuffer.Append(encoding.GetString(buffer, 0, bytesRead));
                        bytesRead = attachmentService.ReadFileContent(fileStreamID, buffer, 0, BufferLength);
                    }

                    Response.Output.Write("<pre style=\"word-wrap:break-word;\" wrap=\"soft\">");
                    Response.Output.Write(HttpUtility.HtmlEncode(strBuffer.ToString()));
                    Response.Output.Write("</pre>");
                }
                catch (Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                finally
                {
                    // The stream is closed only if CreateFileContentStream succeeded and replaced
                    // the marker.
                    if (fileStreamID.ToString() != Guid.Empty.ToString())
                    {
                        attachmentService.CloseFileContentStream(fileStreamID);
                    }
                }
            }
        }

        /// <summary>
        /// 后缀为txt-文本类文件的类型
        /// </summary>
        private static String txtFileExts = ".txt;.js;.htm;.html;.aspx;.cs;.css;.xml;";

        /// <summary>
        /// 处理打开请求
        /// </summary>
        private void ProcessOpenRequest()
        {
            // An id that matches no attachment ends the response with 404.
            string attachKey = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["id"]);
            var att = attachmentService.GetAttachment(attachKey);

            if (att == null)
            {
                this.Page.Response.StatusCode = 404;
                this.Page.Response.StatusDescription = "File Not found.";
                this.Page.Response.End();
                return;
            }

            // The view count is updated before any content goes out. Clear drops anything already
            // buffered so the response holds only the file.
            attachmentService.UpdateViewCount(att.ID.ToString());
            this.Page.Response.Clear();

            this.Page.Response.BufferOutput = true;
            this.Page.Title = att.FileName;

            // A lower-cased substring test against the list string: ".htm" also matches inside
            // ".html", so any FileType found anywhere in the list is shown as text.
            if (txtFileExts.Contains(att.FileType.ToLower()))
            {
                ProcessTxtFileOpenRequest(att);
                Response.End();
                return;
            }

            //加载文件
            object fileStreamID = Guid.Empty;
            {
                // Probes the first five bytes for a byte order mark. If the read fails, the buffer
                // stays zero and no mark is found.
                byte[] buffer = new byte[5];
                try
                {
                    fileStreamID = attachmentService.CreateFileContentStream(att, false);

                    attachmentService.ReadFileContent(fileStreamID, buffer, 0, 5);
                }
                catch (Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                finally
                {
                    if (fileStreamID.ToString() != Guid.Empty.ToString())
                    {
                        attachmentService.CloseFileContentStream(fileStreamID);
                    }
                }

                // A byte order mark sends the file to the text view whatever its extension.
                if (GetEncoding(buffer) != null)
                {
                    ProcessTxtFileOpenRequest(att);
                    Response.End();
                    return;
                }
                else if (att.FileSize <= BufferLength)
                {
                    // Files up to 204800 bytes are loaded whole. A 150000-byte file with no zero
                    // byte is shown as text, and one containing a zero byte is sent as binary.
                    byte[] fileContent = attachmentService.GetAttachmentFileContent(att.ID.ToString());
                    if (IsTextFile(fileContent))
                    {
                        ProcessTxtFileOpenRequest(fileContent);
                        Response.End();
                        return;
                    }
                    // Binary files are sent inline, with a URL-path-encoded name and
                    // Content-Length taken from the stored FileSize.
                    this.Page.Response.ContentType = "application/octet-stream";
                    string filename = HttpUtility.UrlPathEncode(att.FileName);

                    this.Page.Response.AddHeader("Content-Disposition", "inline;filename=" + filename);
                    this.Page.Response.AddHeader("Content-Length", att.FileSize.ToString());
                    this.Page.Response.OutputStream.Write(fileContent, 0, fileContent.Length);
                    Response.End();
                    return;
                }

                // Larger files get their headers first and are then streamed: a 300000-byte file
                // goes out in reads of 204800 and 95200 bytes.
                this.Page.Response.ContentType = "application/octet-stream";
                string strFileName = HttpUtility.UrlPathEncode(att.FileName);

                this.Page.Response.AddHeader("Content-Disposition", "inline;filename=" + strFileName);
                this.Page.Response.AddHeader("Content-Length", att.FileSize.ToString());

                // The marker is reset because the probe stream was already closed in the earlier
                // finally block.
                fileStreamID = Guid.Empty;
                try
                {
                    byte[] streamBuffer = new byte[BufferLength];
                    fileStreamID = attachmentService.CreateFileContentStream(att, false);

                    int bytesRead = 0;
                    // Each chunk is written as soon as it is read. The loop stops on a zero-length
                    // read or when the client disconnects.
                    while (this.Page.Response.IsClientConnected && (bytesRead = attachmentService.ReadFileContent(fileStreamID, streamBuffer, 0, BufferLength)) != 0)
                    {
                        this.Page.Response.OutputStream.Write(streamBuffer, 0, bytesRead);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                finally
                {
                    if (fileStreamID.ToString() != Guid.Empty.ToString())
                    {
                        attachmentService.CloseFileContentStream(fileStreamID);
                    }
                }
            }

            Response.End();
        }

        /// <summary>
        /// 处理上传请求
        /// </summary>
        private void ProcessUploadRequest()
        {


            // Without a posted form file named "file", nothing is stored and the response just
            // ends.
            HttpPostedFile file = this.Page.Request.Files["file"];

            if (file != null)
            {
                // The name comes from the fileName query value, not the posted file. A name
                // without a dot makes Substring(-1) throw. "scan.JPG" becomes a new lower-case
                // GUID followed by ".JPG".
                string fileName = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["fileName"]);
                String filetp = fileName.Substring(fileName.LastIndexOf("."));
                string fileNameGuid = Guid.NewGuid().ToString().ToLower() + filetp;
                // Moves the temporary upload to the new name and returns its stored path. An empty
                // path is handled further down.
                string fileNamepath = oss.MoveFileFromTmp(fileName, fileNameGuid);
                string fileType = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["fileType"]);
                // long.Parse throws on a missing or non-numeric fileSize.
                long fileSize = long.Parse(HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["fileSize"]));

                // The record always gets template GL0150 and DTO property GLAIVoucherDTO. Only
                // AssociateID comes from the query.
                var att = new AttachmentInfo();
                att.TemplateName = "GL0150";
                att.DTOProp = "GLAIVoucherDTO";
                att.AssociateID = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["AssociateID"]);
                att.Creater = userName;
                att.CreateTime = DateTime.Now;
                att.FileName = fileName;
                att.FileType = fileType;
                att.FileSize = fileSize;
                att.FileContent = null;
                att.ViewCount = 0;
                att.DownloadCount = 0;
                att.UploadPath = fileNamepath;

                GLAIVoucherAttachmentDTO gLAIVoucherAttachmentDTO = new GLAIVoucherAttachmentDTO();
                // The first UploadData call saves the record and its linked DTO before any content
                // is written. The same objects are saved again below.
                UploadData(att, gLAIVoucherAttachmentDTO);

                object fileStreamID = Guid.Empty;
                try
                {
                    IAttachmentService service = ServiceFactory.getService() as IAttachmentService;

                    // true opens the stream for writing, while the open paths pass false. Content
                    // is copied across in 200 KB chunks.
                    fileStreamID = service.CreateFileContentStream(att, true);

                    byte[] buffer = new byte[BufferLength];
                    int bytesRead = 0;
                    while ((bytesRead = file.InputStream.Read(buffer, 0, BufferLength)) != 0)
                    {
                        service.WriteFileContent(fileStreamID, buffer, 0, bytesRead);
                    }

                    // A write failure sets status 500 and does not stop the method, so the final
                    // save below still runs.
                    this.Page.Response.StatusCode = 200;
                }
                catch (Exception)
                {
                    this.Page.Response.StatusCode = 500;
                    this.Page.Response.StatusDescription = "保存文件出错。";
                }
                finally
                {
                    if (fileStreamID.ToString() != Guid.Empty.ToString())
                    {
                        attachmentService.CloseFileContentStream(fileStreamID);
                    }
                }

                // An empty stored path records an error message on the DTO, saves again and ends
                // the response.
                if (string.IsNullOrEmpty(fileNamepath))
                {
                    gLAIVoucherAttachmentDTO.ErrorMessage = "图片上传出错";
                    UploadData(att, gLAIVoucherAttachmentDTO);
                    this.Page.Response.End();
                    return;
                }

                try
                {
                    // UploadPath is replaced with the page's uploadurl before the final save.
                    att.UploadPath = uploadurl;
                }
                catch (Exception ex)
                {
                    gLAIVoucherAttachmentDTO.ErrorMessage = ex.Message;
                }
                finally
                {
                    // finally makes the final save run even when the assignment above throws.
                    UploadData(att, gLAIVoucherAttachmentDTO);
                }
            }
            this.Page.Response.End();
        }

        /// <summary>
        /// 处理上传请求
        /// </summary>
        private void OverProcessUploadRequest()
        {


            // Reads no posted file: the temporary upload named by fileName is moved into the GL,
            // GL0150, invoice location under a new GUID name.
            string fileName = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["fileName"]);
            String filetp = fileName.Substring(fileName.LastIndexOf("."));
            string fileNameGuid = Guid.NewGuid().ToString().ToLower() + filetp;
            string bisType = "GL";
            string innerType = "GL0150";
            string folderName = "invoice";
            string fileNamepath = oss.MoveFileFromTmp(fileName, bisType, innerType, folderName, fileNameGuid);
            // Path.GetExtension keeps the dot and case, so "a.PDF" gives ".PDF".
            string fileType = System.IO.Path.GetExtension(fileName);
            long fileSize = long.Parse(HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["fileSize"]));

            var att = new AttachmentInfo();
            att.TemplateName = "GL0150";
            att.DTOProp = "GLAIVoucherDTO";
            att.AssociateID = HttpInterceptor.HtmlEncode(this.Page.Request.QueryString["AssociateID"]);
            att.Creater = userName;
            att.CreateTime = DateTime.Now;
            att.FileName = fileName;
            att.FileType = fileType;
            att.FileSize = fileSize;
            att.FileContent = null;
            att.ViewCount = 0;
            att.DownloadCount = 0;
            att.UploadPath = fileNamepath;

            GLAIVoucherAttachmentDTO gLAIVoucherAttachmentDTO = new GLAIVoucherAttachmentDTO();


            // An empty stored path records an error message, saves and ends the response before
            // the scan.
            if (string.IsNullOrEmpty(fileNamepath))
            {
                gLAIVoucherAttachmentDTO.ErrorMessage = "图片上传出错";
                UploadData(att, gLAIVoucherAttachmentDTO);
                this.Page.Response.End();
                return;
            }
            // A failing ScanInvoice does not propagate: its message goes into ErrorMessage, and
            // the finally block saves the record either way.
            try
            {

                (ServiceFactory.getService() as IGLAIVoucherService).ScanInvoice(att, gLAIVoucherAttachmentDTO, true);
            }
            catch (Exception ex)
            {
                gLAIVoucherAttachmentDTO.ErrorMessage = ex.Message;
            }
            finally
            {

                UploadData(att, gLAIVoucherAttachmentDTO);
            }

            this.Page.Response.End();
        }
        /// <summary>
        /// Saves the attachment first so its ID can be linked, then creates the voucher attachment
        /// record for the current user. user must not be null, and any exception is rethrown to the
        /// caller.
        /// </summary>
        private void UploadData(AttachmentInfo attachmentInfo, GLAIVoucherAttachmentDTO gLAIVoucherAttachmentDTO)
        {
            try
            {
                //保存
                attachmentService.UploadAttachment(attachmentInfo);
                IGLAIVoucherAttachmentService gLAIVoucherAttachmentService = ServiceFactory.getService() as IGLAIVoucherAttachmentService;
                gLAIVoucherAttachmentDTO.IdAttachmentInfo = attachmentInfo.ID;
                gLAIVoucherAttachmentDTO.UserId = user.UserID;
                gLAIVoucherAttachmentService.Create(gLAIVoucherAttachmentDTO);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Ignores senders that are not this LinkButton type or whose CommandName is not "Page".
        /// Both hidden fields must hold integers, or int.Parse throws.
        /// </summary>
        protected void Pager_Click(object sender, EventArgs e)
        {
            Lanmeria.EAP.TSystem.Web.UI.WebControls.LinkButton link = sender as Lanmeria.EAP.TSystem.Web.UI.WebControls
                .LinkButton;
            if (link == null)
            {
                return;
            }

            if (link.CommandName != "Page")
            {
                return;
            }

            int pageIndex = int.Parse(this.hfCurrPageIndexState.Value);
            int pageCount = int.Parse(this.hfPageCount.Value);
            // With index 2 and page count 5: First gives 0, Prev gives 1, Next gives 3, Last gives
            // 4, and an unknown argument gives 0.
            switch (link.CommandArgument)
            {
                case "First":
                    BindAttachmentInfo(0);
                    break;
                case "Next":
                    BindAttachmentInfo((pageIndex + 1));
                    break;
                case "Prev":
                    BindAttachmentInfo((pageIndex - 1));
                    break;
                case "Last":
                    BindAttachmentInfo(pageCount - 1);
                    break;
                default:
                    BindAttachmentInfo(0);
                    break;
            }

        }

        protected void CheckedRow_PreRender(object sender, EventArgs e)
        {
            CheckBox cbox = sender as CheckBox;
            if (cbox != null)
            {
                // Tags the checkbox's input element with a ClientTag attribute of
                // "CheckedRowCtrl".
                cbox.InputAttributes.Add("ClientTag", "CheckedRowCtrl");
            }
        }
        /// <summary>
        /// 判断是是图片，如果是就显示扫描
        /// </summary>
        /// <param name="filetype"></param>
        /// <returns></returns>
        public bool CheckIsVisible(string filetype)
        {
            // The comparison ignores case and needs the leading dot. Only .png, .jpg, .bmp and
            // .jpeg return true, so ".gif" and "png" return false, and null throws.
            bool isImage = false;
            filetype = filetype.ToLower();
            if (filetype == ".png" || filetype == ".jpg" || filetype == ".bmp" || filetype == ".jpeg")
            {
                isImage = true;
            }
            else
            {
                isImage = false;
            }
            return isImage;
        }


        [AjaxPro.AjaxMethod]
        public PageLoadContext Pager_Click()
        {
            // Paging values come from the AJAX request rather than the hidden fields. A missing or
            // non-numeric pageIndex or pageCount throws FormatException.
            string commandArgument = Request["commandArgument"];
            int pageIndex = int.Parse(Request["pageIndex"]);
            int pageCount = int.Parse(Request["pageCount"]);

            // ProcessPostData runs the inner method with a context and returns that context to the
            // client.
            return this.ProcessPostData(ctx => Pager_Click_Inner(ctx, commandArgument, pageIndex, pageCount));
        }


        private void Pager_Click_Inner(PageLoadContext ctx, string commandArgument, int pageIndex, int pageCount)
        {
            int pageIndexInt = pageIndex;
            // Same mapping as the postback Pager_Click: index 2 with count 5 gives 3 for Next and
            // 4 for Last.
            switch (commandArgument)
            {
                case "First":
                    BindAttachmentInfo(0);
                    break;
                case "Next":
                    BindAttachmentInfo((pageIndexInt + 1));
                    break;
                case "Prev":
                    BindAttachmentInfo((pageIndexInt - 1));
                    break;
                case "Last":
                    BindAttachmentInfo(pageCount - 1);
                    break;
                default:
                    BindAttachmentInfo(0);
                    break;
            }

            // Both result lists are cleared so the returned context carries only the rebound grid
            // and pager.
            ctx.Results.Clear();
            ctx.ReplaceTextResults.Clear();

            ctx.AddResults(this.GridView1);
            ctx.AddResults(this.pagerResult);
        }


        /// <summary>
        /// 删除时候 不直接删除，建数据
        /// </summary>
        /// <param name="delIdList"></param>
        /// <param name="hfDetailIdValue"></param>
        /// <param name="hfNewCellIdValue"></param>
        /// <returns>0 中间数据库错误 1 保存前删除 2保存后删除</returns>
        private int DeleteAttInRows(List<String> delIdList, String hfNewCellIdValue, String hfDetailIdValue)
        {
            int rs = 0;
            // With a blank detail id, the attachments are deleted directly and the service's count
            // is returned.
            if (string.IsNullOrWhiteSpace(hfDetailIdValue))
            {
                return attachmentService.DeleteAttachment(delIdList);
            }
            else
            {
                // Otherwise IsNewAddOrDel on the new cell id decides the path: false copies the
                // detail's attachments to the new cell and returns 1, and true returns the
                // UpdateAttStatus result.
                bool isNewAddOrDel = attachmentService.IsNewAddOrDel(hfNewCellIdValue);
                if (!isNewAddOrDel)
                {
                    attachmentService.Copy(hfDetailIdValue, hfNewCellIdValue, delIdList);
                }
                if (isNewAddOrDel)
                {
                    rs = attachmentService.UpdateAttStatus(delIdList);
                }
                else
                {
                    rs = 1;
                }

                return rs;
            }
        }

        /// <summary>
        /// 对字节进行格式化
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public string BytesConvert(long bytes)
        {
            // Zero or negative returns an empty string. Integer division truncates: 5000 gives "4
            // KB", 500 gives "0 KB", and 1024 gives "1 KB".
            if (bytes <= 0)
            {
                return string.Empty;
            }
            int i = 0;
            while (bytes > 1024)
            {
                bytes /= 1024;
                i++;
            }
            if (i == 0)
            {
                bytes = bytes / 1024;
                i++;
            }
            return Math.Round((decimal)bytes, 2).ToString() + " " + EXT[i];
        }

        /// <summary>
        /// Removes duplicate attachment ids in first-seen order, so A, B, A becomes A, B, before
        /// deleting. Service exceptions propagate to the AJAX caller, and otherwise a fixed message
        /// is returned.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public Object Del_Click(List<AttachmentRequestItem> items, String hfNewCellIdValue, String hfDetailIdValue)
        {
            //去重
            List<String> delIdList = new List<string>();
            foreach (var item in items)
            {
                var attid = item.AttachmentId;
                if (!delIdList.Contains(attid))
                {
                    delIdList.Add(attid);
                }
            }

            DeleteAttInRows(delIdList, hfNewCellIdValue, hfDetailIdValue);
            return "删除成功";
        }

    }
}
