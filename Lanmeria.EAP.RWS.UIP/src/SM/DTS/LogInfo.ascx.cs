/*
 * Displays one log entry as a small fixed table: a title and time, then a success count and a
 * failure count, each with a caption and a suffix from the global resources. Callers fill it
 * through its properties, which write straight into child controls, so counts and dates are read
 * back from label text. The caption pair depends on OperateType: Page_Load rebuilds the controls
 * and then replaces Label1 and Label2 with the text for that type, so the type must be set before
 * Page_Load runs. RenderControl writes the table by hand and places each child in its cell.
 */
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.SM.DTS
{
    public class LogInfo : PageAscx
    {
        private IVoucherService voucherInfoService = ServiceFactory.getService() as IVoucherService;
        private OperateTypeEnum eOperateType;

        /// <summary>
        /// These initial texts show until the matching property setter overwrites them.
        /// </summary>
        private readonly Label LabelVoucher = new Label { ID = "LabelVoucher", Text = "VoucherName" };

        private readonly Label LabelTime = new Label { ID = "LabelTime", Text = "DateTime" };

        /// <summary>
        /// Holds VoucherName, so the name is written into the page without being displayed.
        /// </summary>
        private readonly HtmlInputHidden HiddenName = new HtmlInputHidden { ID = "HiddenName" };

        private readonly Label Label1 = new Label { ID = "Label1" };

        private readonly Label LabelSucceed = new Label { ID = "LabelSucceed", Text = "SucceedCount" };

        private readonly Label Label3 = new Label { ID = "Label3" };

        private readonly Label Label2 = new Label { ID = "Label2" };

        private readonly Label LabelFail = new Label { ID = "LabelFail", Text = "FailCount" };

        private readonly Label Label4 = new Label { ID = "Label4" };

        /// <summary>
        /// Adds the children and fills the fixed captions. Label3 and Label4 both use Account1183,
        /// while Label1 and Label2 get defaults that Page_Load replaces.
        /// </summary>
        protected override void Control_PreLoad()
        {
            AddControls(LabelVoucher);
            AddControls(LabelTime);
            AddControls(HiddenName);

            Label1.Text = this.GetGlobalResourceObject("Account", "Account1182") as string; 
            AddControls(Label1);

            AddControls(LabelSucceed);
            Label3.Text = this.GetGlobalResourceObject("Account", "Account1183") as string;
            AddControls(Label3);

            Label2.Text = this.GetGlobalResourceObject("Account","Account1184") as string;
            AddControls(Label2);

            AddControls(LabelFail);
            Label4.Text = this.GetGlobalResourceObject("Account", "Account1183") as string;
            AddControls(Label4);
        }
        protected override void Control_LoadComplete(PageLoadContext context)
        {
            base.Control_LoadComplete(context);
        }



        /// <summary>
        /// Backed by the hidden input rather than a label, unlike Title, which fills the visible
        /// LabelVoucher.
        /// </summary>
        public string VoucherName
        {
            get
            {
                return HiddenName.Value;
            }
            set
            {
                HiddenName.Value = value;
            }
        }
        public string Title
        {
            get
            {
                return LabelVoucher.Text;
            }
            set
            {
                LabelVoucher.Text = value;
            }
        }

        public string DateTime
        {
            get
            {
                return LabelTime.Text;
            }
            set
            {
                // Each slash becomes a hyphen, so a text such as a/b/c shows as a-b-c. A null
                // value throws here because Replace is called on it.
                LabelTime.Text = value.Replace('/', '-');
            }
        }

        public int SucceedCount
        {
            get
            {
                // Reads the count back from the label. Text that is not a whole number, such as
                // the initial "SucceedCount", makes Convert throw; the exception goes to the
                // page's exception handler and 0 is returned.
                int count = 0;
                try
                {
                    count = Convert.ToInt32(LabelSucceed.Text);
                }
                catch(Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                }
                return count;
            }
            set
            {
                // The number is stored as its text form, so a value set here parses back
                // unchanged.
                LabelSucceed.Text = value.ToString();
            }
        }

        public int FailCount
        {
            get
            {
                // Uses the same parsing and the same fallback to 0 as SucceedCount, but reads
                // LabelFail.
                int count = 0;
                try
                {
                    count = Convert.ToInt32(LabelFail.Text);
                }
                catch(Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                }
                return count;
            }
            set
            {
                LabelFail.Text = value.ToString();
            }
        }

        /// <summary>
        /// Only stored in a field; it has no effect until Page_Load reads it to choose the
        /// captions.
        /// </summary>
        public OperateTypeEnum OperateType
        {
            get
            {
                return eOperateType;
            }
            set
            {
                eOperateType = value;
            }
        }

        /// <summary>
        /// Running Control_PreLoad again re-adds the children and resets the resource captions. The
        /// two lines after it must stay after that call, or the reset would overwrite the
        /// type-specific captions.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.Control_PreLoad();
            Label1.Text = GetSucceedText(eOperateType);
            Label2.Text = GetFailText(eOperateType);
        }

        /// <summary>
        /// The default and IMPORT both give Account1182, EXPORT gives Account1433 and CANCEL gives
        /// Account1185; any other type keeps the default.
        /// </summary>
        private string GetSucceedText(OperateTypeEnum oType)
        {
            string result = ResourceHelper.GetResourceValue("Account","Account1182");
            if (oType == OperateTypeEnum.IMPORT)
            {
                result = ResourceHelper.GetResourceValue("Account", "Account1182");
            }
            else if (oType == OperateTypeEnum.EXPORT)
            {
                result = ResourceHelper.GetResourceValue("Account", "Account1433");
            }
            else if (oType == OperateTypeEnum.CANCEL)
            {
                result = ResourceHelper.GetResourceValue("Account", "Account1185");
            }
            return result;
        }

        /// <summary>
        /// Account1186 serves as the default and for IMPORT and CANCEL; only EXPORT switches to
        /// Account1434.
        /// </summary>
        private string GetFailText(OperateTypeEnum oType)
        {
            string result = ResourceHelper.GetResourceValue("Account", "Account1186");
            if (oType == OperateTypeEnum.IMPORT)
            {
                result = ResourceHelper.GetResourceValue("Account", "Account1186");
            }
            else if (oType == OperateTypeEnum.EXPORT)
            {
                result = ResourceHelper.GetResourceValue("Account", "Account1434");
            }
            else if (oType == OperateTypeEnum.CANCEL)
            {
                result = ResourceHelper.GetResourceValue("Account", "Account1186");
            }
            return result;
        }

        /// <summary>
        /// Writes the table directly and does not call the base, so only the children rendered here
        /// appear. The first row holds empty cells that set six column widths of 70, 180, 25, 25,
        /// 120 and 70 pixels.
        /// </summary>
        public override void RenderControl(Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriter writer)
        {
            writer.Write("<table cellpadding='0' cellspacing='0'>");
            writer.Write("    <tr>");
            writer.Write("          <td style='width: 70px'>");
            writer.Write("        </td>");
            writer.Write("        <td style='width: 180px'>");
            writer.Write("        </td>");
            writer.Write("        <td style='width: 25px'>");
            writer.Write("        </td>");
            writer.Write("          <td style='width: 25px'>");
            writer.Write("        </td>");
            writer.Write("        <td style='width: 120px'>");
            writer.Write("        </td>");
            writer.Write("        <td style='width: 70px'>");
            writer.Write("        </td>");
            writer.Write("    </tr> ");
            writer.Write("    <tr>");
            writer.Write("        <td style='width: 70px'></td> ");
            writer.Write("        ");
            // The title is right-aligned in the 180-pixel column, and the time spans the fourth
            // and fifth columns.
            writer.Write("        <td align='right' style='width: 180px'>");
            this.LabelVoucher.RenderControl(writer);
            writer.Write("</td>");
            writer.Write("        <td style='width: 24px'>");
            writer.Write("        </td>");
            writer.Write("        <td colspan='2' style='width: 145px'>");
            this.LabelTime.RenderControl(writer);
            writer.Write("</td>");
            writer.Write("          <td style='width: 70px'>");
            writer.Write("        </td>");
            writer.Write("    </tr>");
            writer.Write("    <tr>");
            writer.Write("        <td align='right' style='height: 19px'>");
            writer.Write("        </td>");
            writer.Write("        <td align='right' style='height: 19px'>");
            // The hidden input renders in the caption cell; being hidden, it does not change the
            // layout.
            this.HiddenName.RenderControl(writer);
            this.Label1.RenderControl(writer);
            writer.Write("</td>");
            // The count and its suffix span three columns, so they read as one line, such as 5
            // followed by the Account1183 text.
            writer.Write("        <td colspan='3' style='width: 170px; height: 19px;'>");
            this.LabelSucceed.RenderControl(writer);
            this.Label3.RenderControl(writer);
            writer.Write("</td>");
            writer.Write("          <td align='right' style='height: 19px'>");
            writer.Write("        </td>");
            writer.Write("    </tr>");
            writer.Write("    <tr>");
            writer.Write("        <td align='right' style='height: 16px'>");
            writer.Write("        </td>");
            writer.Write("        <td align='right' style='height: 16px'>");
            this.Label2.RenderControl(writer);
            writer.Write("</td>");
            writer.Write("        <td colspan='3' style='width: 170px; height: 16px'>");
            this.LabelFail.RenderControl(writer);
            this.Label4.RenderControl(writer);
            writer.Write("</td>");
            writer.Write("          <td align='right' style='height: 16px'>");
            writer.Write("        </td>");
            writer.Write("    </tr>");
            // The last row is left blank as spacing below the counts.
            writer.Write("    <tr>");
            writer.Write("        <td align='right' style='height: 16px'>");
            writer.Write("        </td>");
            writer.Write("        <td align='right' style='height: 16px'>");
            writer.Write("        </td>");
            writer.Write("        <td colspan='3' style='width: 170px; height: 16px'>");
            writer.Write("        </td>");
            writer.Write("          <td align='right' style='height: 16px'>");
            writer.Write("        </td>");
            writer.Write("    </tr>");
            writer.Write("</table>");
        }
    }
}
