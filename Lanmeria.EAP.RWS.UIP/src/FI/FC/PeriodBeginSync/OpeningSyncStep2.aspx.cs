/*
 * Runs the second wizard step of period-begin synchronisation, which holds an error grid area and
 * a success message panel. The page adds two fixed-height divs and passes them to
 * OpeningSyncStep2Controller through CollectControls. The controller's Init looks up both divs by
 * key and builds a GridHelper over the error div using the "PeriodBeginSyncErrors" table
 * definition. It also imports this step's script alongside the shared FC resource script.
 */
using System.Collections.Generic;
using System.Web;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Base.Attribute;
using Ufida.T.BAP.Web.Base.LayoutData;
using Ufida.T.DTO.Base.Common;
using Ufida.T.DTO.Base.RuleExecuter;
using Ufida.T.EAP.SystemInfo.Log;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.DataLayer.Unit;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.IO;
using Ufida.T.EAP.DataStruct.Privilege;
using Ufida.T.EAP.MCCE.VoucherObject;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.WebController;
using Ufida.T.SM.FC.DTO.PeriodBeginSync;
using Ufida.T.SM.FC.Interface.PeriodBeginSync;
using Ufida.T.SM.FC.UIP;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.DataLayer;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.PeriodBeginSync
{
    public class OpeningSyncStep2 : NavigatorStepPage
    {
        private readonly HtmlGenericControl divPeriodBeginSyncErr = new HtmlGenericControl("div") { ID = "divPeriodBeginSyncErr" };

        /// <summary>
        /// Carries a fixed message saying validation succeeded and asking the user to click Next.
        /// Its inner HTML is set here, not by the controller.
        /// </summary>
        private readonly HtmlGenericControl successDiv = new HtmlGenericControl("div") { ID = "successDiv", InnerHtml = "<div style=\"margin-left:150px; margin-top:100px;\"><strong> 验证成功，请点击下一步。</strong></div>" };

        protected override void Page_PreLoad()
        {
            // Both divs get the same 300px height, so the grid area and the message area take up
            // the same space.
            divPeriodBeginSyncErr.AddStyle("width: 100%; height: 300px");
            this.AddControls(divPeriodBeginSyncErr);

            successDiv.AddStyle("width: 100%; height: 300px");
            this.AddControls(successDiv);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // Keys equal the control IDs, and the controller's Init reads both divs back under
            // these same strings.
            return new Dictionary<string, Control>
                {
                    {"divPeriodBeginSyncErr",divPeriodBeginSyncErr},
                    {"successDiv",successDiv},
		        };
        }

        protected override IController GetController(ControllerContext ctx)
        {
            return new OpeningSyncStep2Controller();
        }
    }

    /// <summary>
    /// 客户端控制器
    /// </summary>
    [ClientObject("Ufida.T.SM.FC.Client.OpeningSyncStep2Controller")]
    public class OpeningSyncStep2Controller : OpeningSyncStepController
    {
        /// <summary>
        /// Grid helper over the error div. It is created and loaded in Init, so it is only usable
        /// after Init has run.
        /// </summary>
        private GridHelper gh;
        /// <summary>
        /// Holds the div looked up under "divPeriodBeginSyncErr"; the GridHelper is built over it.
        /// </summary>
        private HtmlGenericControl divdocSerachCondition;

        private HtmlGenericControl successDiv;

        private TableInfo gridInfo;

        /// <summary>
        /// Exposes the gridInfo field as a read/write property.
        /// </summary>
        public TableInfo GridInfo
        {
            get { return gridInfo; }
            set { gridInfo = value; }
        }

        protected override void ImportJsFile()
        {
            base.ImportJsFile();
            //输出js文件.
            AddJsFile("FI/FC/JS/FC-resx.js");
            AddJsFile("FI/FC/PeriodBeginSync/JS/OpeningSyncStep2.js");
        }

        protected override void Init(ControllerContext context)
        {
            base.Init(context);
            this.divdocSerachCondition = context.Controls["divPeriodBeginSyncErr"] as HtmlGenericControl;
            this.successDiv = context.Controls["successDiv"] as HtmlGenericControl;
            // LoadTableInfo is called straight after construction, so the "PeriodBeginSyncErrors"
            // table definition is loaded on every Init.
            this.gh = new GridHelper(this.divdocSerachCondition, "PeriodBeginSyncErrors");
            this.gh.LoadTableInfo();
        }

    }


   

}
