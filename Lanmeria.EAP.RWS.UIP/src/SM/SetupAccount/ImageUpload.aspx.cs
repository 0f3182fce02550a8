/*
 * Provides an image-upload dialog whose upload button calls an Ajax method instead of posting the
 * page back. Page_PreLoad builds the file input and buttons with localized captions.
 * Page_LoadComplete fills text placeholders, including the strRunScript field.
 * btUpLoad_ServerClick takes the first file of the current request, stores it under a new GUID
 * name and returns a PageEventContext whose Message is client script: either an alert, or code
 * that hands the saved name back to the opener and hides the modal dialog. The saved name is also
 * kept in session under "ImageName".
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Voucher.WebController;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    public class ImageUpload : BasePage
    {
        readonly FileUpload myFileUpload = new FileUpload
        {
            ID = "myFileUpload",
            CssClass = "file",
            Width = new Unit("230px"),
        };
        readonly Button Button1 = new Button()
        {
            ID = "Button1",
            CssClass = "btn_normal",
        };
        readonly HtmlInputButton btUpLoad = new HtmlInputButton
        {
            ID = "btUpLoad"
        };
        readonly HtmlInputButton btCancle = new HtmlInputButton
        {
            ID = "btCancle"
        };
        ImageUploadHelper imgHepler = new ImageUploadHelper();
        /// <summary>
        /// Holds the client script produced by the upload. It is public so it can be emitted as the
        /// "strRunScript" placeholder in Page_LoadComplete, and it is also returned as the Ajax
        /// result message.
        /// </summary>
        public string strRunScript = string.Empty;

        /// <summary>
        /// The controls are created as fields and only registered here. Each one gets its caption
        /// from the global resource files before AddControls is called.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(myFileUpload);

            Button1.Text = this.GetGlobalResourceObject("Account", "Account1438");
            Button1.AddStyle("margin-left:20px;");
            this.AddControls(Button1);

            btUpLoad.Attributes["class"] = "btn_normal";
            btUpLoad.Value = this.GetGlobalResourceObject("Common", "CommonUpload");
            this.AddControls(btUpLoad);

            btCancle.Attributes["class"] = "btn_normal";
            btCancle.Value = this.GetGlobalResourceObject("Common", "CommonCancel");
            this.AddControls(btCancle);
        }

          /// <summary>
          /// Each ReplaceTextResult pairs a placeholder Id with localized text. strRunScript is
          /// emitted with whatever value it holds at this point.
          /// </summary>
          protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Common.CommonCancel",
                Text = this.GetGlobalResourceObject("Common", "CommonCancel")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Common.CommonUpload",
                Text = this.GetGlobalResourceObject("Common", "CommonUpload")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Account.Account1437",
                Text = this.GetGlobalResourceObject("Account", "Account1437")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "strRunScript",
                Text = strRunScript
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Account.Account1439",
                Text = this.GetGlobalResourceObject("Account", "Account1439")
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Exposed through AjaxPro, so it reads the upload straight from
        /// HttpContext.Current.Request.Files rather than from a posted-back control. Code is "0"
        /// only on the non-CreateAccount path when the helper reports success. Every other return
        /// uses "101", including a successful CreateAccount save.
        /// </summary>
        [AjaxMethod]
        public PageEventContext btUpLoad_ServerClick()
        {
            PageEventContext context = new PageEventContext();

            // This is the theme passed as the third Talert argument. It falls back to "Ufida" when
            // the session has no "Skin" value.
            string theme = "Ufida";

            if (TPContext.Current.Session["Skin"] != null)
            {
                theme = TPContext.Current.Session["Skin"].ToString();
            }
            System.Web.HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;
            // With no file in the request, an alert is returned at once and nothing is saved.
            if (files.Count == 0)
            {
                strRunScript = "Talert('请先选上传文件!',3,'" + theme + "');";
                context.Code = "101";
                context.Message = strRunScript;
                return context;
            }
            // Only the first posted file is used. It is wrapped into myFileUpload so the save and
            // helper calls below can work on it like a normal postback upload.
            myFileUpload.FileName = files[0].FileName;
            myFileUpload.PostedFile = new HttpPostedFile(files[0].FileName, "multiple/form-data", files[0].InputStream);
            myFileUpload.HasFile = true;
            // A fresh GUID names the stored file, so two uploads of the same file get different
            // names.
            imgHepler.OFileName = Guid.NewGuid().ToString();
            if (Request.QueryString["UploadType"] == "CreateAccount")
            {
                // 512000 bytes is 500 × 1024, the 500K limit named in the alert. A file of exactly
                // 512000 bytes is still accepted.
                if (myFileUpload.PostedFile.ContentLength <= 512000)
                {
                    //结束前判断文件大小是否超出500K
                    imgHepler.Path = "~/SM/SetupAccount/images/";
                    // The file is saved under the mapped images folder as <guid>.jpg, whatever its
                    // uploaded extension was. The returned script and the session value use that
                    // same name.
                    myFileUpload.SaveAs(Server.MapPath(imgHepler.Path) + imgHepler.OFileName + ".jpg");
                    strRunScript = "top.window.returnValue = '" + imgHepler.OFileName + ".jpg';frameElement.modalDialog.modal('hide');";
                    TPContext.Current.Session["ImageName"] = imgHepler.OFileName + ".jpg";
                    context.Code = "101";
                    context.Message = strRunScript;
                }
                else
                {
                    strRunScript = "Talert('上传图片大小应小于500K!',3,'" + theme + "');";
                    context.Code = "101";
                    context.Message = strRunScript;
                    return context;
                }
            }
            else
            {
                // The request stream is copied into FileBytes so the helper receives the image
                // bytes in memory.
                using (var ms = new MemoryStream())
                {
                    myFileUpload.PostedFile.InputStream.CopyTo(ms);
                    myFileUpload.FileBytes = ms.ToArray();
                }
                imgHepler.Path = "UserImagesTemp";
                // 10485760 bytes is 10 × 1024 × 1024, the 10M limit named in the size alert.
                imgHepler.Size = 10485760;

                if (imgHepler.UpLoadIMG(myFileUpload) && imgHepler.Size <= 10485760)
                {
                    strRunScript = "top.window.returnValue = '" + imgHepler.OFileName + "';frameElement.modalDialog.modal('hide');";
                    TPContext.Current.Session["ImageName"] = imgHepler.OFileName;
                    context.Code = "0";
                    context.Message = strRunScript;
                }
                else
                {
                    // On failure, the helper's MSG text decides the response. Its success message
                    // still returns Code "0", but with no Message. Its size message maps to the
                    // 10M alert. Any other message is shown in an alert with "!" appended.
                    if (imgHepler.MSG == "图片上传成功!")
                    {
                        context.Code = "0";
                        return context;
                    }
                    else if (imgHepler.MSG == "指定的文件大小不符合要求!")
                    {
                        strRunScript = "Talert('上传图片大小应小于10M!!',3,'" + theme + "');";
                        context.Code = "101";
                        context.Message = strRunScript;
                        return context;
                    }
                    else
                    {
                        context.Code = "101";
                        strRunScript = "Talert('" + imgHepler.MSG + "!',3,'" + theme + "');";
                        context.Code = "101";
                        context.Message = strRunScript;
                    }
                }
            }

            // Reached by the CreateAccount save, the temp-upload success and the generic failure
            // path, so the returned Message matches strRunScript.
            context.Message = strRunScript;
            return context;
        }
    }
}
