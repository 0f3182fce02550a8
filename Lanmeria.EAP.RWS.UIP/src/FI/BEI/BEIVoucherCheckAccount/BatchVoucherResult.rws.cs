/*
 * Builds a result page whose hidden input carries the server path of a voucher-generation log
 * file. Page_PreLoad adds the hidden input and a grey, non-wrapping span to the page. Page_Load,
 * when it runs, derives a UserFiles folder from the application base directory. It fills the
 * hidden input only when the request names the bank account statement source. The two static
 * helpers compute folders from the executing assembly's location.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using CAP.Base.BPD;
using System;

namespace Lanmeria.EAP.RWS.UIP.FI.BEI.BEIVoucherCheckAccount
{
    public class BatchVoucherResult : PageAspx
    {
        /// <summary>
        /// Receives the log path from Page_Load; it starts empty and stays empty unless the request
        /// flag matches.
        /// </summary>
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
        /// 设置生成凭证日志文件路径
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string strLocate = string.Empty;
            string browser = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

            // "website" is matched anywhere in the lowercased path, so "D:\\T\\WebSite\\" becomes
            // "D:\\T\\WebSite\\UserFiles\\" and "D:\\T\\" becomes "D:\\T\\website\\UserFiles\\";
            // both branches rely on the base path already ending in a backslash.
            if (browser.ToLower().Contains("website"))
            {
                browser += "UserFiles\\";
            }
            else
            {
                browser += "website\\UserFiles\\";
            }


            // The comparison is case-sensitive string equality; a missing parameter compares as
            // null and leaves strLocate empty.
            if (Request["FromVoucherTypeFlag"] == "BEIBankAccountStatement")
            {
                strLocate = browser + "BankToRecPayVoucherLog.txt";

            }

            this.hidLabelLocation.Value = strLocate;


        }

        /// <summary>
        /// Returns the parent of the assembly folder with a trailing backslash:
        /// "C:\\app\\bin\\X.dll" gives "C:\\app\\bin" from GetCurrentPath and then "C:\\app\\".
        /// </summary>
        static string GetCurrentPathParent()
        {
            string path = GetCurrentPath();
            path = path.Substring(0, path.LastIndexOf('\\') + 1);
            return path;
        }

        /// <summary>
        /// Cuts the file name off the assembly location and leaves the folder without a trailing
        /// backslash; a location with no backslash makes LastIndexOf return -1, and Substring
        /// throws.
        /// </summary>
        static string GetCurrentPath()
        {
            string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            path = path.Substring(0, path.LastIndexOf('\\'));
            return path;
        }
    }
}
