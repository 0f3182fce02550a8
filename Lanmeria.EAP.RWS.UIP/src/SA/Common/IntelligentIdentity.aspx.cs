/*
 * Manages the attachment list for one template and the current user, and starts and polls a
 * background recognition job on those attachments. Page_Load first loads the user and the OSS
 * upload parameters, then branches on the "m" query value: "u" stores a posted file, "d"
 * downloads, "o" opens inline, and "cloud" records a file already uploaded to OSS. Without "m" it
 * renders the grid and toolbar, and keeps template, DTO property, associate ID and access state in
 * hidden fields so that postbacks can restore them. Page_LoadComplete then writes the encoded
 * field values into the markup. The recognition job is started by IntelligentIdentityProgress and
 * tracked through a ProgressHelper entry keyed by user ID and template name, which
 * GetProgressState reads and removes once the job is done or has failed.
 */
namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.App_Code;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Security;
    using Ufida.T.BAP.Base.Exceptions;
    using Ufida.T.BAP.Web.Base.Loader;
    using Ufida.T.BAP.Web.Base.ObjectInfo;
    using Ufida.T.BAP.Web.Base.Utility;
    using Ufida.T.BAP.Web.ImportExport;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.CommonInterface.SystemManagement;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.OSS.DTO;
    using Ufida.T.EAP.OSS.Interface;
    using Ufida.T.EAP.Utils.Security;
    using Ufida.T.EAP.VoucherExt.DTO;
    using Ufida.T.EAP.VoucherExt.Interface;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.SA.Interface;
    using Ufida.T.UIP.Base.ExceptionHandler;
    using Ufida.T.UIP.Base.ViewModels;
    using ToolbarItemInfo = Ufida.T.EAP.DataStruct.Context.ToolbarItemInfo;
    using ToolbarItemConverter = Ufida.T.EAP.DataStruct.Context.ToolbarItemConverter;

    /// <summary>
    /// Client script reaches the [AjaxMethod] members under this namespace; Page_Load registers the
    /// type on every request so the proxies are emitted.
    /// </summary>
    [AjaxNamespace("IntelligentIdentity")]
    public class IntelligentIdentity : BasePage
    {
        /// <summary>
        /// Every attachment read, write, delete and count update in this page goes through this
        /// service instance, which is resolved once when the page object is constructed.
        /// </summary>
        private IAttachmentService attachmentService = (IAttachmentService) ServiceFactory.getService();
        /// <summary>
        /// 0x32000 is 204800 bytes (200 KB). It is the chunk size for every streamed read and
        /// write, and ProcessOpenRequest uses the same value as its size limit for loading a whole
        /// file into memory.
        /// </summary>
        private int BufferLength = 0x32000;
        /// <summary>
        /// BytesConvert indexes this array by the number of times it divided by 1024. Because that
        /// method forces the level to at least 1, "B" at index 0 is never returned.
        /// </summary>
        private static readonly string[] ext = new string[] { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
        /// <summary>
        /// These hidden fields carry the page's identity values across postbacks. Page_Load fills
        /// them on the first request and reads them back on a postback instead of using the query
        /// string.
        /// </summary>
        private readonly HiddenField hfAccessState = new HiddenField { ID = "hfAccessState" };
        private readonly HiddenField hfAssociateID = new HiddenField { ID = "hfAssociateID" };
        private readonly HiddenField hfCurrPageIndexState = new HiddenField { ID = "hfCurrPageIndexState" };
        private readonly HiddenField hfDtoProp = new HiddenField { ID = "hfDtoProp" };
        private readonly HiddenField hfPageCount = new HiddenField { ID = "hfPageCount" };
        private readonly HiddenField hfTemplateName = new HiddenField { ID = "hfTemplateName" };
        /// <summary>
        /// Assigned in Page_Load before any mode is handled. OnProcessUploadRequest calls
        /// MoveFileFromTmp on it, so cloud mode depends on Page_Load having reached that
        /// assignment.
        /// </summary>
        private IOssBase oss;
        private Ufida.T.EAP.DataStruct.Context.UserInfo user;
        /// <summary>
        /// The protected string fields below are filled in Page_Load and then written into the
        /// markup as encoded text by Page_LoadComplete.
        /// </summary>
        protected string accessState;
        protected string aliaccessid;
        protected string associateID;
        protected string customerId;
        private Button Delete = new Button { ID = "Delete" };
        private readonly GridViewResult GridView1 = new GridViewResult { Id = "GridView1" };
        protected string dir;
        protected string dtoProp;
        protected string expire;
        protected string filePostUrl = string.Empty;
        protected int isLocalUpload;
        protected int isSaas;
        protected string policy;
        private MultiPage RadMultiPage1 = new MultiPage { ID = "RadMultiPage1", SelectedIndex = 0, BorderStyle = BorderStyle.None };
        private PageView PageView1 = new PageView { ID = "PageView1" };
        private PageView PageView2 = new PageView { ID = "PageView2" };
        protected int pageSize = 10;
        /// <summary>
        /// Starts read-only. Page_Load clears it only when the access state is "edit" and the
        /// account period check does not force it back to true.
        /// </summary>
        protected bool ReadOnly = true;
        private LinkButton rowDelBtn = new LinkButton { ID = "rowDelBtn", OnClientClick = "ToolbarClicked('DeleteS',this);return false;", CssClass = "ticon ticon-delete rowAction" };
        protected string signature;
        protected string stsToken;
        protected string templateName;
        protected string uploadurl;
        protected string userName;
        protected int totalPageCount;
        protected int totalCount;
        protected int currPageIndex;
        /// <summary>
        /// Matched with string.Contains against a lower-cased extension, so any substring of this
        /// list counts as text. ".htm" matches, and so does an empty extension.
        /// </summary>
        private static string txtFileExts = ".txt;.js;.htm;.html;.aspx;.cs;.css;.xml;";

        /// <summary>
        /// Builds the control tree: the six hidden fields, a hidden Delete button, a two-view
        /// multipage and a row delete link. The link's client click calls ToolbarClicked('DeleteS')
        /// and returns false, so it runs script without posting back.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(hfTemplateName);
            AddControls(hfDtoProp);
            AddControls(hfAssociateID);
            AddControls(hfAccessState);
            AddControls(hfCurrPageIndexState);
            AddControls(hfPageCount);
            Delete.AddStyle("display: none");
            AddControls(Delete);
            RadMultiPage1.PageViews.Add(PageView1);
            RadMultiPage1.PageViews.Add(PageView2);
            AddControls(RadMultiPage1);
            // The first view is fixed at 480px high and scrolls vertically, so a long attachment
            // list stays inside it.
            PageView1.AddStyle("height:480px;display:block;overflow-y: scroll");

            AddControls(rowDelBtn);

        }

        /// <summary>
        /// Each result pairs a placeholder Id, spelled as the expression it replaces, with the
        /// value computed here. String values are HTML-encoded first; ReadOnly becomes the literal
        /// text true or false, and the two integer flags are passed as they are.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.templateName)", Text = HttpInterceptor.HtmlEncode(templateName) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.customerId)", Text = HttpInterceptor.HtmlEncode(customerId) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.dtoProp)", Text = HttpInterceptor.HtmlEncode(dtoProp) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.associateID)", Text = HttpInterceptor.HtmlEncode(associateID) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.accessState)", Text = HttpInterceptor.HtmlEncode(accessState) });
            // MaxSize is read after Page_Load has stored it, so the markup receives the query
            // value, the default of 50, or 1 on a matching host.
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.MaxSize.ToString())", Text = HttpInterceptor.HtmlEncode(MaxSize.ToString()) });
            context.AddResults(new ReplaceTextResult { Id = "this.ReadOnly?\"true\":\"false\"", Text = ReadOnly ? "true" : "false" });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.dir)", Text = HttpInterceptor.HtmlEncode(dir) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.policy)", Text = HttpInterceptor.HtmlEncode(policy) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.aliaccessid)", Text = HttpInterceptor.HtmlEncode(aliaccessid) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.signature)", Text = HttpInterceptor.HtmlEncode(signature) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.uploadurl)", Text = HttpInterceptor.HtmlEncode(uploadurl) });
            context.AddResults(new ReplaceTextResult { Id = "Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(this.stsToken)", Text = HttpInterceptor.HtmlEncode(stsToken) });
            context.AddResults(new ReplaceTextResult { Id = "this.isSaas", Text = isSaas });
            context.AddResults(new ReplaceTextResult { Id = "this.isLocalUpload", Text = isLocalUpload });
            context.AddResults(new ReplaceTextResult { Id = "this.ResolveUrl(\"~/WebHelp/T3Help.htm\")", Text = ResolveUrl("~/WebHelp/T3Help.htm") });
            // The grid is rendered as a control result after Page_Load or an upload or cloud
            // request has bound its data.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.IControlResult[] { GridView1 });
            base.Page_LoadComplete(context);

        }
        /// <summary>
        /// Stored in ViewState so the limit set on the first request survives postbacks.
        /// </summary>
        protected int MaxSize
        {
            get
            {
                object storedMaxSize = ViewState["MaxSize"];
                if (storedMaxSize != null)
                {
                    return Convert.ToInt32(storedMaxSize);
                }
                // Returns 50 when nothing has been stored yet, for example before Page_Load's
                // first-request branch has run.
                return 50;
            }
            set
            {
                ViewState["MaxSize"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(typeof(IntelligentIdentity));
            // Cache headers are set before any mode runs, so downloads and opened files are not
            // cached either.
            ClearCache();
            try
            {
                // The user may be null. In that case the display name comes from the URL-decoded
                // "uName" query value, or an empty string when that value is absent.
                user = (Ufida.T.EAP.DataStruct.Context.UserInfo)TPContext.Current.User;
                if (user != null) userName = user.PersonName;
                else
                    userName = (Page.Request.QueryString["uName"] == null) ? string.Empty : Server.UrlDecode(Page.Request.QueryString["uName"]);
                // OSS upload parameters are fetched on every request, including the mode requests,
                // and copied into the fields that the client-side uploader reads.
                this.oss = (IOssBase)ServiceFactory.getService();
                OssUploadParam param = oss.GetOssUploadParams(true);
                aliaccessid = param.OssAccessKeyId;
                stsToken = param.X_Oss_Security_Token;
                signature = param.Signature;
                policy = param.Policy;
                expire = param.Expire;
                uploadurl = param.UploadUrl;
                dir = param.Key;
                if (!IsPostBack)
                {
                    // On the first request the forms authentication cookie is reissued for the
                    // signed-in user, with the persistent flag set.
                    if (user != null)
                    {
                        HttpCookie authCookie = FormsAuthentication.GetAuthCookie(user.UserName, true);
                        Response.SetCookie(authCookie);
                    }
                }
            }
            catch (Exception ex)
            {

                // Only an OSSException nested exactly two levels deep with ErrorCode "001" is
                // turned into a message box. Every other failure goes to the shared exception
                // handler.
                if (ex.InnerException != null && ex.InnerException.InnerException != null && ex.InnerException.InnerException is OSSException && (ex.InnerException.InnerException as OSSException).ErrorCode == "001")
                {
                    string errorMessage = (ex.InnerException.InnerException as OSSException).Message;

                    if (!ClientScript.IsStartupScriptRegistered(GetType(), "error_js"))
                    {
                        // The script re-schedules itself with setTimeout(…, 0) until
                        // document.readyState is "complete". It then shows the message with
                        // MessageBox.Alert if that object exists, otherwise with Talert. {0} is
                        // the title, {1} the OSS message, {2} null and {3} the options object.
                        string tempscript = string.Format(@"(function(){{
if(document.readyState == 'complete')
{{
if(typeof MessageBox == ""undefined"")
Talert('{0} <br> {1}',3);
else
MessageBox.Alert('{0}','{1}',{2},{3});
}}
else
window.setTimeout(arguments.callee,0);
}})();", "提示", errorMessage, "null", "{Icon:'Information',MultiLine:false}");

                        // The "error_js" key check means the script and the log entry are produced
                        // at most once per request.
                        ClientScript.RegisterStartupScript(GetType(), "error_js", tempscript, true);
                        UIPExcLogManager.AddLog("错误:" + ex.Message + "\r\n 堆栈:" + ex.StackTrace);
                    }
                }
                else
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                // Returning here skips mode dispatch, list binding and the toolbar, so the page
                // renders only the alert or the handler's output.
                return;
            }




            filePostUrl = this.Page.Request.MapPath(this.Page.Request.FilePath);

            // The mode value is compared lower-cased, so "U" and "u" both select upload.
            string requestMode = this.Page.Request.QueryString["m"];
            if (!string.IsNullOrEmpty(requestMode))
            {
                if (requestMode.ToLower() == "u")
                {
                    ProcessUploadRequest();
                    // The page to rebind comes from the hidden field and is 0 when that field is
                    // empty. int.Parse throws if the field holds a non-numeric value.
                    BindAttachmentInfo(string.IsNullOrEmpty(hfCurrPageIndexState.Value) ? 0 : int.Parse(hfCurrPageIndexState.Value));
                }
                else if (requestMode.ToLower() == "d")
                {
                    ProcessDownloadRequest();
                }
                else if (requestMode.ToLower() == "o")
                {
                    ProcessOpenRequest();
                }
                else if (requestMode.ToLower() == "cloud")
                {
                    // Status 200 is set only after the attachment record is saved and the list is
                    // rebound. A failure in OnProcessUploadRequest throws instead of returning
                    // false.
                    if (OnProcessUploadRequest())
                    {
                        BindAttachmentInfo(string.IsNullOrEmpty(hfCurrPageIndexState.Value) ? 0 : int.Parse(hfCurrPageIndexState.Value));
                        this.Page.Response.StatusCode = 200;
                    }
                }
            }
            else
            {
                if (!this.Page.IsPostBack)
                {
                    templateName = this.Page.Request.QueryString["TemplateName"];
                    customerId = this.Page.Request.QueryString["customerId"];
                    dtoProp = this.Page.Request.QueryString["DTOProp"];
                    // The associate ID format template + "_" + user ID must match what both upload
                    // paths store, because BindAttachmentInfo looks attachments up by this value.
                    associateID = templateName + "_" + TPContext.Current.User.UserID;
                    accessState = this.Page.Request.QueryString["AccessState"];

                    hfTemplateName.Value = templateName;
                    hfDtoProp.Value = dtoProp;
                    hfAssociateID.Value = associateID;
                    hfAccessState.Value = accessState;

                    // int.TryParse sets the out value to 0 when parsing fails, so the default of
                    // 50 has to be assigned again. For example "abc" gives 50 and "10" gives 10.
                    string maxSizeStr = this.Page.Request.QueryString["MaxSize"];
                    int maxSizeint = 50;
                    if (!int.TryParse(maxSizeStr, out maxSizeint))
                    {
                        maxSizeint = 50;
                    }
                    // The host comes from the referrer when there is one, otherwise from the
                    // request URL, so a page loaded inside a frame is judged by the host of the
                    // outer page.
                    Uri referrer = System.Web.HttpContext.Current.Request.UrlReferrer;
                    string domainHost = referrer == null ? string.Empty : referrer.Host;
                    if (string.IsNullOrEmpty(domainHost))
                    {
                        domainHost = System.Web.HttpContext.Current.Request.Url.Host;
                    }
                    // The comparison is case-insensitive containment, so any host that includes
                    // this string gets a size limit of 1.
                    if (domainHost.ToLower().Contains("hosted-suite.example"))
                        maxSizeint = 1;

                    MaxSize = maxSizeint;

                    // Binds the list only on the first GET. Postbacks keep the grid content from
                    // the earlier render.
                    BindAttachmentInfo();

                }
                else
                {
                    // On a postback the values come from the hidden fields, not the query string,
                    // so changing the URL between postbacks has no effect.
                    templateName = hfTemplateName.Value;
                    dtoProp = hfDtoProp.Value;
                    associateID = hfAssociateID.Value;
                    accessState = hfAccessState.Value;
                }


                // "Edit" in any case makes the page editable. A null access state, an empty one or
                // any other value such as "view" keeps it read-only.
                if (string.IsNullOrEmpty(accessState) || accessState.ToLower() != "edit")
                    this.ReadOnly = true;
                else
                    this.ReadOnly = false;
                // When the account's data source has been through period carry-over, the first
                // grid column is hidden and the page is forced read-only, even when the access
                // state is "edit".
                IAccount foundation1 = ServiceFactory.getService() as IAccount;
                if (foundation1.IsCarryPerioded(user.DataSource))
                {
                    this.GridView1.Columns[0].Visible = false;
                    this.ReadOnly = true;
                }
                // The toolbar script is registered on every request that is not a mode request,
                // whether it is the first request or a postback.
                BindToolbar();
            }

        }

        /// <summary>
        /// Sets both absolute and relative expiry in the past, plus no-cache and no-store, so
        /// browsers and proxies fetch the page again each time.
        /// </summary>
        private void ClearCache()
        {
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1D);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1D));

            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }

        /// <summary>
        /// Maps each client-side ID to its stored ID and removes duplicates before deleting. It
        /// returns the success message whatever count DeleteAttInRows produces.
        /// </summary>
        [AjaxMethod]
        public object Del_Click(List<AttachmentRequestItem> items, string hfNewCellIdValue, string hfDetailIdValue)
        {
            List<string> lstIds = new List<string>();
            foreach (AttachmentRequestItem arItem in items)
            {
                // Two rows with different client IDs that map to the same stored ID are deleted
                // only once, because of the Contains check below.
                string AttachmentId = GetAttId(arItem.AttachmentId, arItem.TemplateName);
                if (!lstIds.Contains(AttachmentId))
                {
                    lstIds.Add(AttachmentId);
                }
            }
            DeleteAttInRows(lstIds, hfNewCellIdValue, hfDetailIdValue);
            return "删除成功";
        }

        /// <summary>
        /// With no detail ID the attachments are deleted outright and the service's count is
        /// returned. With a detail ID the outcome depends on whether the new cell is flagged as
        /// newly added.
        /// </summary>
        private int DeleteAttInRows(List<string> delIdList, string hfNewCellIdValue, string hfDetailIdValue)
        {
            int count = 0;
            if (string.IsNullOrWhiteSpace(hfDetailIdValue))
            {
                count = attachmentService.DeleteAttachment(delIdList);
            }
            else
            {
                bool isAddOrDel = attachmentService.IsNewAddOrDel(hfNewCellIdValue);
                // 等于true 表示是先新增后删除 直接修改状态
                if (!isAddOrDel)
                {
                    // When the cell is not newly added, the attachments from the detail row are
                    // copied to the new cell, minus the IDs to delete, and no status update
                    // happens.
                    attachmentService.Copy(hfDetailIdValue, hfNewCellIdValue, delIdList);
                }
                if (isAddOrDel)
                {
                    count = attachmentService.UpdateAttStatus(delIdList);
                }
                else
                {
                    // The copy path reports a fixed count of 1, because the service call returns
                    // nothing to count.
                    count = 1;
                }
            }
            return count;
        }

        /// <summary>
        /// Builds four toolbar items (Upload, Delete, Exit, BeginRec) and registers a startup
        /// script that creates the client toolbar in "toolbarContainer", with ToolbarClicked as its
        /// click handler.
        /// </summary>
        private void BindToolbar()
        {
            ToolbarItemInfo uploadItem = new ToolbarItemInfo();
            uploadItem.HasEvent = true;
            uploadItem.Id = "Upload";
            uploadItem.Text = "上传";
            uploadItem.ShortKey = "U";
            uploadItem.Visible = true;
            // Upload starts disabled, while the other three items start enabled.
            uploadItem.Enable = false;
            uploadItem.UID = 1;

            ToolbarItemInfo deleteItem = new ToolbarItemInfo();
            deleteItem.Enable = true;
            deleteItem.HasEvent = true;
            deleteItem.Id = "Delete";
            deleteItem.Text = "删除";
            deleteItem.ShortKey = string.Empty;
            deleteItem.Visible = true;
            deleteItem.UID = 2;

            ToolbarItemInfo exitItem = new ToolbarItemInfo();
            exitItem.Enable = true;
            exitItem.HasEvent = true;
            exitItem.Id = "Exit";
            exitItem.Text = "关闭";
            exitItem.ShortKey = string.Empty;
            exitItem.Visible = true;
            exitItem.UID = 3;

            ToolbarItemInfo BeginRecItem = new ToolbarItemInfo();
            BeginRecItem.Enable = true;
            BeginRecItem.HasEvent = true;
            BeginRecItem.Id = "BeginRec";
            BeginRecItem.Text = "开始识别";
            BeginRecItem.ShortKey = string.Empty;
            BeginRecItem.Visible = true;
            BeginRecItem.UID = 4;

            List<ToolbarItemInfo> itemList = new List<ToolbarItemInfo>();
            itemList.Add(uploadItem);
            itemList.Add(deleteItem);
            itemList.Add(exitItem);
            itemList.Add(BeginRecItem);

            // The converter serializes the item list into the script literal that is passed as the
            // third argument of Toolbar.Create.
            string scriptStr = new ToolbarItemConverter().Serialize(itemList);


            string script = "$T.Bap.UI.Toolbar.Create('toolbarContainer','ToolbarClicked',{0});";
            script = string.Format(script, scriptStr);


            // Registering under the key "__toolbar" means a second call during the same request
            // does not add a second toolbar.
            ClientScript.RegisterStartupScript(this.GetType(), "__toolbar", script, true);


        }


        /// <summary>
        /// Reads the grid's current page index but always binds page 0.
        /// </summary>
        private void BindAttachmentInfo()
        {
            int pageIndex = this.GridView1.PageIndex;
            BindAttachmentInfo(0);
        }

        private void ClearAttachmentInfo()
        {

        }

        /// <summary>
        /// Records the page index in the hidden field so that later upload and cloud requests can
        /// rebind the same page, then loads the attachment list for the current associate ID and
        /// binds it to the grid.
        /// </summary>
        private void BindAttachmentInfo(int pageIndex)
        {
            this.hfCurrPageIndexState.Value = pageIndex.ToString();
            this.currPageIndex = pageIndex;
            StringBuilder sb = new StringBuilder();

            // Each non-empty hidden field adds a clause followed by " and ". With only a template
            // name "A" the text becomes "TemplateName=N'A' and ", and the trim below shortens it
            // to "TemplateName=N'A'".
            if (!string.IsNullOrEmpty(this.hfTemplateName.Value))
                sb.Append("TemplateName=N'").Append(this.hfTemplateName.Value).Append("' and ");
            if (!string.IsNullOrEmpty(this.hfDtoProp.Value))
                sb.Append("DTOProp=N'").Append(this.hfDtoProp.Value).Append("' and ");
            if (!string.IsNullOrEmpty(this.hfAssociateID.Value))
                sb.Append("AssociateID=N'").Append(this.hfAssociateID.Value).Append("' and ");

            string sql = sb.ToString();
            if (sql.EndsWith(" and "))
                sql = sql.Substring(0, sql.Length - 5);

            // The list is fetched by associate ID alone, so it holds every attachment this user
            // has for this template.
            IList<AttachmentInfo> attList = this.attachmentService.GetAttachmentListByAssociateID(hfAssociateID.Value);
            hfPageCount.Value = totalPageCount.ToString();

            this.GridView1.PageIndex = pageIndex;
            // Each record is projected to a grid row. The creation time is formatted as yyyy-MM-dd
            // HH:mm:ss and the size goes through BytesConvert, so 1536 bytes shows as "1.5 KB".
            this.GridView1.DataSource = attList.Select(att => new AttachmentResponseItem
            {
                ID = att.ID.ToString(),
                TemplateName = att.TemplateName,
                Creater = att.Creater,
                CreateTime = att.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                FileName = att.FileName,
                FileType = att.FileType,
                FileSize = BytesConvert(att.FileSize)
            }).ToList();
            this.GridView1.DataBind();

        }
        /// <summary>
        /// Looks up a per-template, per-organisation, per-user dictionary in the L1 attachment
        /// cache that maps a client-side ID to a stored attachment ID. It returns the input ID
        /// unchanged when there is no dictionary or no entry for it.
        /// </summary>
        public string GetAttId(string guid, string templateName)
        {
            string AttachmentId = guid;
            Ufida.T.EAP.DataStruct.Context.UserInfo loginUser = TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            Ufida.T.EAP.Cache.Interface.ICacheService cache = ServiceFactory.getService() as Ufida.T.EAP.Cache.Interface.ICacheService;
            // For example template "T", organisation 5 and user 7 give the key "attachment_T_5_7".
            string key = "attachment_" + templateName + "_" + loginUser.OrgId + "_" + loginUser.UserID;
            Dictionary<string, string> dirIdList = cache.GetCache<Dictionary<string, string>>(key, Ufida.T.EAP.Cache.Interface.DataType.Attach, Ufida.T.EAP.VCache.CacheLevel.L1);
            if (dirIdList != null && dirIdList.ContainsKey(guid))
            {
                AttachmentId = dirIdList[guid];
            }
            return AttachmentId;
        }

        /// <summary>
        /// Divides by 1024 while the value is above 1024 and rounds to two decimals. 3,145,728
        /// gives 3 MB, and exactly 1024 stays at level 0 and then becomes "1 KB".
        /// </summary>
        public string BytesConvert(double bytes)
        {
            int level = 0;
            while (bytes > 1024)
            {
                bytes /= 1024;
                level++;
            }
            // Values of 1024 or less are still shown in KB, so 500 bytes becomes "0.49 KB" and 0
            // becomes "0 KB".
            if (level == 0)
            {
                bytes /= 1024;
                level++;
            }
            return Math.Round((decimal)bytes, 2).ToString() + " " + ext[level];
        }


        /// <summary>
        /// Sends the attachment named by the "id" query value as a download, or ends with 404 when
        /// there is no such record. Files whose upload path names the OSS endpoint are read from
        /// OSS; all others come from the attachment service's content stream.
        /// </summary>
        private void ProcessDownloadRequest()
        {
            string id = this.Page.Request.QueryString["id"];

            AttachmentInfo att = attachmentService.GetAttachment(id);
            if (att == null)
            {
                this.Page.Response.StatusCode = 404;
                this.Page.Response.StatusDescription = "File Not found.";
                this.Page.Response.End();
                return;
            }
            // This branch applies only when the stored upload path contains that OSS endpoint
            // host, which is how cloud uploads are told apart from locally stored files.
            if (!string.IsNullOrEmpty(att.UploadPath) && att.UploadPath.Contains("oss-cn-beijing.aliyuncs.com"))
            {
                IOssBase oss = (IOssBase)ServiceFactory.getService();
                string resTemp = HttpUtility.UrlPathEncode(att.FileName);

                try
                {
                    // The object stream is copied to the response in chunks of 327670 bytes until
                    // Read returns 0. The content type and file name headers are set afterwards.
                    var reader = oss.GetObjByUri(att.UploadPath);
                    byte[] AddBuffer = new byte[327670];//文件流                                                    
                    int fileBuffRealLength = 0;//读取的文件流大小
                                               //循环读取
                    while ((fileBuffRealLength = reader.Read(AddBuffer, 0, AddBuffer.Length)) > 0)
                    {
                        Response.OutputStream.Write(AddBuffer, 0, fileBuffRealLength);
                    }
                    Response.ContentType = "application/octet-stream";
                    //指定客户端保存名称  
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + resTemp);
                    reader.Close();
                    Response.End();
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
            }
            else
            {
                // The response is cleared and buffered so that only the file bytes and the headers
                // set here are sent.
                this.Page.Response.Clear();
                this.Page.Response.BufferOutput = true;
                string resTemp = HttpUtility.UrlPathEncode(att.FileName);
                this.Page.Response.ContentType = "application/octet-stream";
                this.Page.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + resTemp + "\"");
                // Content-Length comes from the stored FileSize, not from the bytes actually read.
                this.Page.Response.AddHeader("Content-Length", att.FileSize.ToString());

                // A boxed Guid.Empty marks that no stream is open yet. The finally block compares
                // string forms because != on two object references would not compare the Guid
                // values.
                object streamID = Guid.Empty;

                try
                {
                    byte[] buffer = new byte[this.BufferLength];
                    streamID = attachmentService.CreateFileContentStream(att, false);
                    int length = 0;

                    //写入文件
                    while (this.Page.Response.IsClientConnected && (length = attachmentService.ReadFileContent(streamID, buffer, 0, this.BufferLength)) != 0)
                    {
                        this.Page.Response.OutputStream.Write(buffer, 0, length);
                    }

                    //更新下载次数
                    attachmentService.UpdateDownloadCount(att.ID.ToString());
                }
                catch (Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                finally
                {
                    if (streamID.ToString() != Guid.Empty.ToString())
                    {
                        attachmentService.CloseFileContentStream(streamID);
                    }
                }
                this.Page.Response.End();
            }
        }

        /// <summary>
        /// Detects a byte order mark in the first four bytes; the array must hold at least four. FE
        /// FF gives big-endian UTF-16, FF FE gives little-endian UTF-16 unless the third byte is
        /// FF, and EF BB BF gives UTF-8. Any other start returns null.
        /// </summary>
        public Encoding GetEncoding(byte[] sytes)
        {
            Encoding encoding = null;

            byte first = sytes[0];
            byte second = sytes[1];
            byte three = sytes[2];
            byte four = sytes[3];

            if (first == 0xFE && second == 0xFF)
            {
                encoding = Encoding.BigEndianUnicode;
            }

            if (first == 0xFF && second == 0xFE && three != 0xff)
            {
                encoding = Encoding.Unicode;
            }

            if (first == 0xEF && second == 0xBB && three == 0xBF)
            {
                encoding = Encoding.UTF8;
            }

            return encoding;
        }

        /// <summary>
        /// Treats the buffer as text when it contains no zero byte, so an empty buffer counts as
        /// text. UTF-16 text without a BOM fails this test because of its zero bytes.
        /// </summary>
        public bool IsTextFile(byte[] buffer)
        {
            foreach (byte charactor in buffer)
            {
                if (charactor == 0x00)
                    return false;
            }

            return true;

        }

        /// <summary>
        /// Reads up to four leading bytes and passes them to the byte-array overload, padding with
        /// zeros when the stream holds only 2 or 3 bytes. A null stream or one shorter than 2 bytes
        /// returns the default encoding.
        /// </summary>
        public Encoding GetEncoding(Stream stream, Encoding defaultEncoding)
        {
            Encoding targetEncoding = defaultEncoding;

            if (stream != null && stream.Length >= 2)
            {
                //保存文件流的前4个字节
                byte byte1 = 0x00;
                byte byte2 = 0x00;
                byte byte3 = 0x00;
                byte byte4 = 0x00;


                //保存当前Seek位置
                long origPos = stream.Seek(0, SeekOrigin.Begin);

                stream.Seek(0, SeekOrigin.Begin);

                byte1 = Convert.ToByte(stream.ReadByte());
                byte2 = Convert.ToByte(stream.ReadByte());
                if (stream.Length >= 3)
                {
                    byte3 = Convert.ToByte(stream.ReadByte());
                }
                if (stream.Length >= 4)
                {
                    byte4 = Convert.ToByte(stream.ReadByte());
                }

                //恢复Seek位置       
                stream.Seek(origPos, SeekOrigin.Begin);

                targetEncoding = GetEncoding(new byte[] { byte1, byte2, byte3, byte4 });
            }
            return targetEncoding;
        }


        /// <summary>
        /// Falls back to Encoding.Default when no BOM is found. It then writes the decoded text
        /// HTML-encoded inside a pre element that wraps long lines.
        /// </summary>
        private void ProcessTxtFileOpenRequest(byte[] buffer)
        {
            Encoding encoding = GetEncoding(buffer);
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }
            string data = encoding.GetString(buffer, 0, buffer.Length);

            this.Response.Output.Write("<pre style=\"word-wrap:break-word;\" wrap=\"soft\">");
            this.Response.Output.Write(HttpUtility.HtmlEncode(data));
            this.Response.Output.Write("</pre>");
        }

        /// <summary>
        /// The encoding is chosen once from the BOM in the first chunk, and every chunk is decoded
        /// separately with it. The text is accumulated and written once, HTML-encoded inside a pre
        /// element.
        /// </summary>
        private void ProcessTxtFileOpenRequest(AttachmentInfo att)
        {
            object streamID = Guid.Empty;

            try
            {
                byte[] buffer = new byte[this.BufferLength];

                MemoryStream memoryStream = new MemoryStream();

                StringBuilder result = new StringBuilder();
                streamID = attachmentService.CreateFileContentStream(att, false);
                int length = attachmentService.ReadFileContent(streamID, buffer, 0, this.BufferLength);


                Encoding encoding = GetEncoding(buffer);
                if (encoding == null)
                {
                    encoding = Encoding.Default;
                }

                // Reading stops early if the client disconnects, and the text read so far is still
                // written.
                while (this.Page.Response.IsClientConnected && length != 0)
                {
                    result.Append(encoding.GetString(buffer, 0, length));
                    length = attachmentService.ReadFileContent(streamID, buffer, 0, this.BufferLength);
                }
                this.Response.Output.Write("<pre style=\"word-wrap:break-word;\" wrap=\"soft\">");
                this.Response.Output.Write(HttpUtility.HtmlEncode(result.ToString()));
                this.Response.Output.Write("</pre>");
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            finally
            {
                if (streamID.ToString() != Guid.Empty.ToString())
                {
                    attachmentService.CloseFileContentStream(streamID);
                }
            }
        }

        /// <summary>
        /// Shows the attachment inline, or ends with 404 when there is none. Files with a listed
        /// text extension, or whose first bytes carry a BOM, are shown as HTML text. Other files of
        /// at most 204800 bytes are loaded whole and shown as text when they contain no zero byte,
        /// otherwise sent as bytes. Larger files are streamed in chunks.
        /// </summary>
        private void ProcessOpenRequest()
        {
            string id = this.Page.Request.QueryString["id"];

            AttachmentInfo att = attachmentService.GetAttachment(id);
            if (att == null)
            {
                this.Page.Response.StatusCode = 404;
                this.Page.Response.StatusDescription = "File Not found.";
                this.Page.Response.End();
                return;
            }

            //更新浏览次数
            attachmentService.UpdateViewCount(att.ID.ToString());


            this.Page.Response.Clear();
            this.Page.Response.BufferOutput = true;
            this.Page.Title = att.FileName;

            if (txtFileExts.Contains(att.FileType.ToLower()))
            {
                ProcessTxtFileOpenRequest(att);
            }
            else
            {

                object streamID = Guid.Empty;
                // Five bytes are read as a probe; GetEncoding looks only at the first four.
                byte[] pre = new byte[5];

                try
                {
                    streamID = attachmentService.CreateFileContentStream(att, false);
                    attachmentService.ReadFileContent(streamID, pre, 0, 5);
                }
                catch (Exception ex)
                {

                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                finally
                {
                    // The probe stream is closed before the branch below, which opens its own
                    // stream when it needs one.
                    if (streamID.ToString() != Guid.Empty.ToString())
                    {
                        attachmentService.CloseFileContentStream(streamID);
                    }
                }


                Encoding encoding = GetEncoding(pre);
                if (encoding != null)
                {
                    ProcessTxtFileOpenRequest(att);
                }
                else
                {
                    // 0x32000 is 204800 bytes, the same as BufferLength. Files up to this size are
                    // read into one array so that IsTextFile can scan all of it.
                    if (att.FileSize <= 0x32000)
                    {
                        byte[] buffer = attachmentService.GetAttachmentFileContent(att.ID.ToString());
                        if (IsTextFile(buffer))
                        {
                            ProcessTxtFileOpenRequest(buffer);
                        }
                        else
                        {
                            this.Page.Response.ContentType = "application/octet-stream";
                            string resTemp = HttpUtility.UrlPathEncode(att.FileName);
                            // An inline disposition lets the browser show the content itself when
                            // it can, rather than prompting to save.
                            this.Page.Response.AddHeader("Content-Disposition", "inline;filename=" + resTemp);
                            this.Page.Response.AddHeader("Content-Length", att.FileSize.ToString());
                            this.Page.Response.OutputStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                    else
                    {
                        this.Page.Response.ContentType = "application/octet-stream";
                        string resTemp = HttpUtility.UrlPathEncode(att.FileName);
                        this.Page.Response.AddHeader("Content-Disposition", "inline;filename=" + resTemp);
                        this.Page.Response.AddHeader("Content-Length", att.FileSize.ToString());

                        // The sentinel is reset so that the finally block below closes only the
                        // stream opened in this branch.
                        streamID = Guid.Empty;
                        try
                        {
                            byte[] buffer = new byte[this.BufferLength];
                            streamID = attachmentService.CreateFileContentStream(att, false);
                            int length = 0;
                            while (this.Page.Response.IsClientConnected && (length = attachmentService.ReadFileContent(streamID, buffer, 0, this.BufferLength)) != 0)
                            {
                                this.Page.Response.OutputStream.Write(buffer, 0, length);
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                        }
                        finally
                        {
                            if (streamID.ToString() != Guid.Empty.ToString())
                            {
                                attachmentService.CloseFileContentStream(streamID);
                            }
                        }
                    }
                }
            }
            // Every branch ends the response here, so nothing from the page's own rendering
            // follows the file content.
            this.Page.Response.End();
        }

        /// <summary>
        /// Takes the posted form file "file" and saves an attachment record first, then writes the
        /// content through a write-mode stream. When there is no posted file, the request simply
        /// ends.
        /// </summary>
        private void ProcessUploadRequest()
        {
            HttpPostedFile postedFile = this.Page.Request.Files["file"];
            if (postedFile != null)
            {
                AttachmentInfo att = new AttachmentInfo();
                att.TemplateName = this.Page.Request.QueryString["TemplateName"];
                att.DTOProp = this.Page.Request.QueryString["DTOProp"];
                // Uses the same template + "_" + user ID format as Page_Load, so the new file
                // shows up in that user's list.
                att.AssociateID = att.TemplateName + "_" + TPContext.Current.User.UserID;
                att.Creater = userName;
                att.CreateTime = DateTime.Now;
                att.FileName = postedFile.FileName;
                att.FileType = Path.GetExtension(postedFile.FileName);
                att.FileSize = postedFile.ContentLength;
                att.FileContent = null;
                att.ViewCount = 0;
                att.DownloadCount = 0;
                // The record is stored before its content, so a failed write leaves a record that
                // is removed below.
                attachmentService.UploadAttachment(att);

                bool removeAtt = false;

                object streamID = Guid.Empty;

                try
                {
                    streamID = attachmentService.CreateFileContentStream(att, true);
                    byte[] buffer = new byte[this.BufferLength];
                    int size = 0;
                    while ((size = postedFile.InputStream.Read(buffer, 0, this.BufferLength)) != 0)
                    {
                        attachmentService.WriteFileContent(streamID, buffer, 0, size);
                    }
                    this.Page.Response.StatusCode = 200;
                }
                catch (Exception)
                {
                    // On any write failure the client gets 500 with a message ("error saving
                    // file"), and the record is flagged for removal.
                    this.Page.Response.StatusCode = 500;
                    this.Page.Response.StatusDescription = "保存文件出错。";
                    removeAtt = true;
                }
                finally
                {
                    if (streamID.ToString() != Guid.Empty.ToString())
                    {
                        attachmentService.CloseFileContentStream(streamID);
                    }
                }

                // The record is deleted only after the finally block has closed the stream.
                if (removeAtt)
                {
                    attachmentService.DeleteAttachment(att.ID.ToString());
                }
            }
            this.Page.Response.End();
        }

        #region 文件识别

        /// <summary>
        /// Creates a progress entry keyed by user ID and template name, then runs the recognition
        /// service on a worker thread. The method returns before the work finishes, so errors reach
        /// the client through progress.ErrorInfo, which GetProgressState reads.
        /// </summary>
        [AjaxMethod]
        public string IntelligentIdentityProgress(string templateName, string customerId)
        {
            string result = "true";

            var progress = ProgressHelper.Create(TPContext.Current.User.UserID, templateName, templateName);

            var thread = ServiceFactory.AsyncByThread(() =>
            {
                try
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("customerId", customerId);

                    var service = ServiceFactory.getService() as IIntelligentIdentityService;
                    service.IntelligentIdentityProgress(templateName, progress);
                }
                catch (Exception ex)
                {
                    progress.ErrorInfo = ex;
                    result = ex.Message;
                }
            });
            // The worker thread is stored on the progress entry, which is then able to act on that
            // thread when it is cancelled or finished.
            progress.WorkThread = thread;

            return result;
        }

        /// <summary>
        /// Returns curStep, maxStep, curStepMessage and errorStr for the user's progress entry.
        /// When no entry exists it returns an empty dictionary.
        /// </summary>
        [AjaxMethod]
        public Dictionary<string, string> GetProgressState(string templateName)
        {

            string errorStr = string.Empty;
            Dictionary<string, string> res = new Dictionary<string, string>();


            var user = TPContext.Current.User;

            var progress = ProgressHelper.Get(TPContext.Current.User.UserID, templateName);

            if (progress != null)
            {
                if (progress.ErrorInfo != null && progress.ErrorInfo.ToString() != string.Empty)
                {
                    if (progress.ErrorInfo is Ufida.T.EAP.ErrorInfo.BusinessException)
                    {
                        Ufida.T.EAP.ErrorInfo.BusinessException business = progress.ErrorInfo as Ufida.T.EAP.ErrorInfo.BusinessException;
                        if (business != null && !string.IsNullOrEmpty(business.ErrorCode))
                        {
                            string errorCode = business.ErrorCode;
                            string fileName = string.Empty;
                            // The resource file name is the part before the first underscore, as
                            // in "SA_0001" giving "SA". Without an underscore after the first
                            // character, the leading non-digit characters are used, as in "SA0001"
                            // giving "SA".
                            if (errorCode.IndexOf("_") > 0)
                            {
                                int mid = errorCode.IndexOf("_");
                                fileName = errorCode.Substring(0, mid);
                            }
                            else
                            {
                                Regex regex = new Regex(@"\D*");
                                fileName = regex.Match(errorCode).Value;
                            }
                            // The message is looked up in the global resource file named by that
                            // prefix, using the full error code as the key.
                            errorStr = GetGlobalResourceObject(fileName, business.ErrorCode).ToString();
                            if (errorStr.Contains("{0}"))
                            {
                                // {0} takes OperatingValue and {1}, {2}, … take Variables[0],
                                // Variables[1], …, so Variables ["a","b"] replace {1} with a and
                                // {2} with b.
                                errorStr = errorStr.Replace("{0}", business.OperatingValue);
                            }
                            if (business.Variables != null)
                            {
                                for (int i = 0; i < business.Variables.Count; i++)
                                {
                                    errorStr = errorStr.Replace("{" + (i + 1).ToString() + "}", business.Variables[i]);
                                }
                            }
                        }
                        else
                        {
                            errorStr = progress.ErrorInfo.Message.ToString();
                        }
                    }
                    else
                    {
                        errorStr = progress.ErrorInfo.Message.ToString();
                    }

                }

                res.Add("curStep", progress.Value.ToString());
                res.Add("maxStep", progress.Max.ToString());
                res.Add("curStepMessage", progress.Message);
                res.Add("errorStr", errorStr);

                // Once the job reaches its maximum or reports an error, the entry is cancelled and
                // removed at once. This poll still returns the final state.
                if (progress.Value == progress.Max || !string.IsNullOrEmpty(errorStr))
                {
                    //强制中断识别操作
                    progress.Cancel();
                    ProgressHelper.RemoveAtOnce(TPContext.Current.User.UserID, templateName);
                }

            }

            return res;
        }

        /// <summary>
        /// 退出智能票据识别功能
        /// </summary>
        [AjaxMethod]
        public void LogoutInvoicing(string templateName)
        {
            // Finishes the progress entry if one exists; when there is none the call does nothing.
            var progress = ProgressHelper.Get(TPContext.Current.User.UserID, templateName);

            if (progress != null)
            {
                progress.Finish();
            }
        }
        #endregion




        /// <summary>
        /// Records a file the client has already uploaded to the OSS temporary area. The file is
        /// moved under a new GUID-based name, and an attachment record pointing at the returned
        /// path is saved. It returns true, and failures surface as exceptions.
        /// </summary>
        private bool OnProcessUploadRequest()
        {
            string fileName = this.Page.Request.QueryString["fileName"];
            // The new name is a lower-case GUID followed by the original extension taken from the
            // last dot, so "scan.JPG" becomes "<guid>.JPG". A file name without a dot makes
            // Substring throw.
            string fileShortName = Guid.NewGuid().ToString().ToLower() + fileName.Substring(fileName.LastIndexOf("."));

            string extName = Path.GetExtension(fileName);
            string resType = GetResType(extName);
            // The returned path is stored as UploadPath, which ProcessDownloadRequest checks for
            // the OSS host when it picks a download branch.
            string outpath = this.oss.MoveFileFromTmp(fileName, "SA", "IntelligentIdentity", resType, fileShortName);
            // The "fileSize" query value must parse as a long, otherwise long.Parse throws and no
            // record is saved.
            long fileSize = long.Parse(this.Page.Request.QueryString["fileSize"]);
            AttachmentInfo att = new AttachmentInfo
            {
                TemplateName = this.Page.Request.QueryString["TemplateName"],
                DTOProp = this.Page.Request.QueryString["DTOProp"],
                AssociateID = this.Page.Request.QueryString["TemplateName"] + "_" + TPContext.Current.User.UserID,
                Creater = this.userName,
                CreateTime = DateTime.Now,
                FileName = fileName,
                FileType = extName,
                FileSize = fileSize,
                FileContent = null,
                ViewCount = 0,
                DownloadCount = 0,
                UploadPath = outpath
            };

            attachmentService.UploadAttachment(att);

            return true;

        }

        /// <summary>
        /// Returns "pic" for common image extensions, with or without the leading dot and in any
        /// case, and "doc" for everything else, including null or empty input. For example ".PNG"
        /// gives "pic" and ".pdf" gives "doc".
        /// </summary>
        public string GetResType(string ext)
        {

            string resType = "doc";
            ext = string.IsNullOrEmpty(ext) ? ext : ext.ToLower();
            switch (ext)
            {
                case ".bmp":
                case ".jpg":
                case ".png":
                case ".gif":
                case ".jpeg":
                case ".tiff":
                case ".svg":
                case ".webp":
                case "bmp":
                case "jpg":
                case "png":
                case "gif":
                case "jpeg":
                case "tiff":
                case "svg":
                case "webp":
                    resType = "pic";
                    break;
            }
            return resType;
        }

    }
}
