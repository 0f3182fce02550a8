/*
 * Builds the result page for expense agreement batch voucher generation and exposes the server
 * path of its log file through a hidden input. Page_PreLoad registers the hidden input and a grey,
 * non-wrapping span. Page_Load, when it runs, derives the UserFiles folder from the application
 * base directory. It always writes the log file path, without checking any request flag.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using CAP.Base.BPD;
using System;

namespace Lanmeria.EAP.RWS.UIP.FI.EM.Batchvoucher
{
    public class BatchVoucherResult : PageAspx
    {
        readonly HtmlInputHidden hidLabelLocation = new HtmlInputHidden
        {
            Name = "hidLabelLocation",
            ID = "hidLabelLocation",
            Value = ""
        };
        readonly HtmlGenericControl LabelLocation = new HtmlGenericControl("span")
        {
            ID = "LabelLocation"
        };
        protected override void Page_PreLoad()
        {
            this.AddControls(this.hidLabelLocation);
            LabelLocation.AddStyle("color:dimgrey;white-space:nowrap;");
            this.AddControls(this.LabelLocation);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }



        /// <summary>
        /// 设置批量生成凭证日志文件路径
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string strLocate = string.Empty;
            string browser = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

            // If the base path already contains "website" in any case, only "UserFiles\\" is
            // appended. Otherwise "website\\UserFiles\\" is added, so "E:\\App\\" ends as
            // "E:\\App\\website\\UserFiles\\ExpenseAgreementBatchVoucherLog.txt".
            if (browser.ToLower().Contains("website"))
            {
                browser += "UserFiles\\";
            }
            else
            {
                browser += "website\\UserFiles\\";
            }

            strLocate = browser + "ExpenseAgreementBatchVoucherLog.txt";

            this.hidLabelLocation.Value = strLocate;


        }

        /// <summary>
        /// Goes one folder up from GetCurrentPath and keeps the trailing backslash, so "C:\\a\\b"
        /// becomes "C:\\a\\".
        /// </summary>
        static string GetCurrentPathParent()
        {
            string path = GetCurrentPath();
            path = path.Substring(0, path.LastIndexOf('\\') + 1);
            return path;
        }

        /// <summary>
        /// Strips the file name from the executing assembly's location; Substring throws if the
        /// location holds no backslash.
        /// </summary>
        static string GetCurrentPath()
        {
            string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            path = path.Substring(0, path.LastIndexOf('\\'));
            return path;
        }
    }
}
