/*
 * Handles importing report formulas from an uploaded .txt file. Page_PreLoad registers the file
 * input and import button. Page_Load reads Action, id and reportName from the query string.
 * Page_LoadComplete writes those values, a resource string, the subsystem and the upload path into
 * page placeholders. The AjaxPro method Button1_Click sends the request through ProcessPostData to
 * ToUpload. ToUpload validates the first posted file, stores it in temporary upload storage and
 * returns StepNext and the stored path as context.Data.
 */
using System;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.UFWeb.UI;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.Utils.FileHelper;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.Utils;
using Ufida.T.TUFO.FormReport.UIP;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    /// <summary>
    /// 导入表格公式
    /// </summary>
    public class ImportFormula : FormReportControlerBase
    {
        private readonly FileUpload UploadTemplate = new FileUpload
        {
            ID = "UploadTemplate",
            AccessKey = "U",
            Height = new Unit("22px"),
            Width = new Unit("280px")
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Button1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID="Button1",
            CssClass="btn_normal",
            Text="导入"
        };

        /// <summary>
        /// Both controls are added here, before Page_Load and the click handler use them.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(UploadTemplate);
            AddControls(Button1);
        }

        protected string Action = string.Empty;
        protected string templateId;
        protected string reportName;
        protected bool stepNext = false;
        protected string uploadpath = string.Empty;

        /// <summary>
        /// Each ReplaceTextResult pairs a placeholder Id with its value. templateId and reportName
        /// come from Page_Load. uploadpath stays empty unless ToUpload set it on this same page
        /// instance.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetResourceName(fp0160)",
                Text = GetResourceName("FP0160")
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "templateId",
                Text = templateId
            });


            context.AddResults(new ReplaceTextResult
            {
                Id = "reportName",
                Text = reportName
            });


            context.AddResults(new ReplaceTextResult
            {
                Id = "base.CurrentSubSys",
                Text = CurrentSubSys
            });


            context.AddResults(new ReplaceTextResult
            {
                Id = "uploadpath",
                Text = uploadpath
            });

            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Action = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("Action");
            this.templateId = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("id");
            this.reportName = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("reportName");
        }

        /// <summary>
        /// AjaxPro exposes this parameterless method. It passes the protected overload to
        /// ProcessPostData, which supplies the PageLoadContext.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext Button1_Click()
        {
            return ProcessPostData(ctx => Button1_Click(ctx));
        }
        protected void Button1_Click(PageLoadContext context)
        {
            ToUpload(context);
        }

        private void ToUpload(PageLoadContext context)
        {
            // Reset first, so that any early return leaves no next step flagged.
            stepNext = false;
            var files = Request.Files;
            if (files.Count == 0)
            {
                context.Data = "<script>top.window.Talert('至少上传一个文件！',5);</script>";
                return;
            }
            else
            {
                // Only the first posted file is used, and any further files are ignored.
                this.UploadTemplate.FileName = files[0].FileName;
                this.UploadTemplate.PostedFile = new HttpPostedFile(files[0].FileName, "multiple/form-data", files[0].InputStream);
            }
            // The name is lowercased, so the ".txt" check below also accepts a name such as
            // "Formula.TXT".
            string originalFilename = this.UploadTemplate.FileName.ToLower();
            try
            {
                originalFilename = RequestChecker.GetCleanFileName(originalFilename);
            }
            catch (Exception)
            {
                context.Data = "<script>top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);</script>";
                return;
            }
            // A file without a .txt extension returns without setting context.Data, so the client
            // gets no message and no path.
            if (!originalFilename.EndsWith(".txt"))
            {
                return;
            }
            // The file is written to the temporary upload area, and the returned path is cleaned
            // again before use.
            string Path = TPlusFileHelper.Upload(UploadParam.BuildUploadParamWithTimeSpan(originalFilename, this.UploadTemplate.PostedFile.InputStream, UploadPosition.Temp));
            Path = RequestChecker.GetCleanFileName(Path);
            uploadpath = Path;
            stepNext = true;
            // On success, context.Data carries StepNext = true and the cleaned stored path back to
            // the caller.
            context.Data = new
            {
                StepNext = stepNext,
                Path = Path
            };
        }

        protected override void InitForm()
        {

        }
    }
}
