/*
 * Implements the postback version of the image-upload dialog. The btUpLoad_ServerClick handler
 * saves the chosen file through ImageUploadHelper under a GUID name and leaves client script in
 * strRunScript, which Page_LoadComplete emits as the "strRunScript" placeholder. On success that
 * script returns the name to the opening window and closes it, and the name is stored in session
 * under "ImageName".
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Voucher.WebController;
using System;
using System.IO;
using System.Web;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    public class UploadImages : BasePage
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
        public string strRunScript = string.Empty;

        protected override void Page_PreLoad()
        {
            this.AddControls(myFileUpload);

            Button1.Text = this.GetGlobalResourceObject("Account", "Account1438");
            Button1.AddStyle("padding-top: 2px;");
            this.AddControls(Button1);

            btUpLoad.Value = this.GetGlobalResourceObject("Common", "CommonUpload");
            this.AddControls(btUpLoad);

            btCancle.Attributes["class"] = "btn_normal";
            btCancle.Value = this.GetGlobalResourceObject("Common", "CommonCancel");
            this.AddControls(btCancle);
        }

        protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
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
            // Expires = -1 makes the response expire immediately, so the browser does not reuse a
            // cached copy of the dialog.
            Response.Expires = -1;
        }
        protected void btUpLoad_ServerClick(object sender, EventArgs e)
        {
            // An empty FileName means no file was chosen; the alert is set and nothing is
            // uploaded.
            if (myFileUpload.FileName == "")
            {
                strRunScript = "Talert('请先选上传文件!',3);";
                return;
            }
            imgHepler.OFileName = Guid.NewGuid().ToString();
            imgHepler.Path = "./CommonPage/SetupAccount/images/";
            // 10485760 bytes is 10 × 1024 × 1024, matching the 10M limit in the size alert below.
            imgHepler.Size = 10485760;
            // A savefmt query value lets the caller choose the stored format. A .png upload
            // overrides it below and is always saved as jpg.
            if (Request.QueryString["savefmt"] != "")
            {
                imgHepler.SaveFormat = Request.QueryString["savefmt"];
            }
            #region 上传图片的方法调整为允许上传png

            // ToLower makes the extension check case-insensitive, so ".PNG" and ".png" both take
            // this branch.
            if (Path.GetExtension(myFileUpload.FileName).ToLower() == ".png")
            {
                imgHepler.SaveFormat = "jpg";
            }

            #endregion
            if (imgHepler.UpLoadIMG(myFileUpload) && imgHepler.Size <= 10485760)
            {
                strRunScript = "window.returnValue = '" + imgHepler.OFileName + "';window.close();";
                TPContext.Current.Session["ImageName"] = imgHepler.OFileName;
            }
            else
            {
                // Only two helper messages produce an alert. Any other failure leaves strRunScript
                // as it was, which is empty at this point, so no message is shown.
                if (imgHepler.MSG == ResourceHelper.GetResourceValue("Account", "Account1333"))
                {
                    strRunScript = "Talert('上传图片大小应小于10M!!',3);";
                }
                else if (imgHepler.MSG == "超过允许的图片尺寸范围!")
                {
                    strRunScript = "Talert('超过允许的图片尺寸范围!',3);";
                }
            }

        }

    }
}
