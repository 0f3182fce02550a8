/*
 * Holds two pages. batchvoucher is the batch-voucher rule page: a scrolling container with OK and
 * Cancel buttons is added in Page_PreLoad and exposed by key to a controller that is loaded by
 * type name. BatchVoucherResult builds the full path of a batch-voucher log text file under the
 * application's UserFiles folder. It picks the file from the ARAPFlag request value and stores the
 * path in a hidden input, next to a grey label.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.WebControls;
using AjaxPro;

namespace Lanmeria.EAP.RWS.UIP.FI.ARAP.Batchvoucher
{
    public class batchvoucher : TongPage
    {
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div")
        {
            ID = "voucherContainer"
        };

        private readonly Button Ok = new Button
        {
            ID = "Ok",
            TabIndex = 2002,
            AccessKey = "O",
            OnClientClick = "return BtnOKClick();",
            CssClass = "btn_normal  big"
        };

        private readonly Button Cancel = new Button
        {
            ID = "Cancel",
            TabIndex = 2004,
            AccessKey = "C",
            OnClientClick = "BtnExitClick();return false;",
            CssClass = "btn_normal big"
        };

        private string _action;

        protected override void Page_PreLoad()
        {
            // The inline style lets the container fill its parent's height and scroll when its
            // content is taller.
            this.voucherContainer.AddStyle("overflow: auto;height: 100%;");
            AddControls(this.voucherContainer);
            AddControls(this.Ok);
            AddControls(this.Cancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {

            base.Page_LoadComplete(context);
        }
       
        public string Action
        {
            get { return this._action; }
            set { this._action = value; }
        }        

        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Only stores the request value; GetController also writes Action, with a fixed
            // controller name.
            Action = Request["Action"];
            
           
        }
        /// <summary>
        /// Page
        /// </summary>
        /// <returns></returns>
        protected override ControllerContext GetControllerContext()
        {
            // Returns a new context with this page as the view; any module, subsystem or
            // controller config element the constructor left null is set to a new empty element.
            var ctx = new ControllerContext();
            ctx.View = this;
            if (ctx.ConfigModule == null)
            {
                ctx.ConfigModule = new Ufida.T.BAP.Web.Config.ModuleElement();
            }
            if (ctx.ConfigSubsystem == null)
            {
                ctx.ConfigSubsystem = new Ufida.T.BAP.Web.Config.SubsystemElement();
            }
            if (ctx.ConfigController == null)
            {
                ctx.ConfigController = new Ufida.T.BAP.Web.Config.ControllerElement();
            }
            return ctx;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            Action = "BatchGenRuleController";
            // Loads the type "Ufida.T.ARAP.UIP.BatchGenRuleController" from the assembly
            // "Ufida.T.ARAP.UIP_RWS".
            return Loader.LoadObjectByType<IController>("Ufida.T.ARAP.UIP." + Action + ",Ufida.T.ARAP.UIP_RWS");
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The keys differ from the control IDs: "Ok" is keyed "btnOK" and "Cancel" is keyed
            // "btnCancle".
            return new Dictionary<string, Control>()
            {
                { "voucherContainer", this.voucherContainer },
                { "btnOK", this.Ok },
                { "btnCancle", this.Cancel },
            };
        }
    }


    /// <summary>
    /// AjaxPro namespace under which this class is exposed to client script.
    /// </summary>
    [AjaxNamespace("BatchVoucherResult")]
   public class BatchVoucherResult : PageAspx
    { 
        /// <summary>
        /// Hidden input that carries the log file path to the client; it stays empty until
        /// Page_Load sets it, and also when no log is chosen.
        /// </summary>
        private readonly HtmlInputHidden hidLabelLocation = new HtmlInputHidden
        {
            ID = "hidLabelLocation",
            Value = ""
        };

        private readonly HtmlGenericControl LabelLocation = new HtmlGenericControl("span")
        {
            ID = "LabelLocation"
        };
      
        protected override void Page_PreLoad()
        {
            AddControls(this.hidLabelLocation);
            // Grey text that stays on one line; the server code only adds the label and never sets
            // its content.
            this.LabelLocation.AddStyle("color:dimgrey;white-space:nowrap;");
            AddControls(this.LabelLocation);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {

            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string labelLocation = string.Empty;
            // The suffixes below are appended directly to the base directory, so the result
            // depends on the base ending in a path separator.
            string appUrl = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // The test ignores case and matches "website" anywhere in the path. Example:
            // "C:\App\website\" gives "C:\App\website\UserFiles\", and "C:\App\" gives
            // "C:\App\website\UserFiles\" as well.
            if (appUrl.ToLower().Contains("website"))
            {
                appUrl += @"UserFiles\";
            }
            else
            {
                appUrl += @"website\UserFiles\";
            }
           
            // The comparison is exact and case-sensitive. "AR" picks the receipt log and "AP" the
            // payment log. Any other value, or a missing parameter, leaves labelLocation empty, so
            // the hidden field is cleared.
            if (Request["ARAPFlag"] == "AR")
            {
                labelLocation = appUrl + "RecVouBatchVoucherLog.txt";
            }
            else if (Request["ARAPFlag"] == "AP")
            {
                labelLocation = appUrl + "PayReqBatchVoucherLog.txt";
            }
            this.hidLabelLocation.Value = labelLocation;

        }

    
    
    }

}
