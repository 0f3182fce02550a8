/*
 * Runs the third wizard step of period-begin synchronisation, which shows a grid inside a single
 * full-width div. The page adds the div and passes it to OpeningSyncStep3Controller through
 * CollectControls. The controller's Init builds a GridHelper over that div using the
 * "PeriodBeginSyncAccs" table definition. The controller imports this step's script and writes its
 * RowCount field into the page script as a global variable.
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
using Ufida.T.EAP.SystemObject.TongGrid;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.PeriodBeginSync
{
    public class OpeningSyncStep3 : NavigatorStepPage
    {

        private readonly HtmlGenericControl divPeriodBeginSyncAcc = new HtmlGenericControl("div") { ID = "divPeriodBeginSyncAcc" };


        protected override void Page_PreLoad()
        {
            // Only the width is fixed. Unlike the divs of the previous step, no height is set, so
            // the height follows the content.
            divPeriodBeginSyncAcc.AddStyle("width: 100%;");
            this.AddControls(divPeriodBeginSyncAcc);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>
                {
                    {"divPeriodBeginSyncAcc",divPeriodBeginSyncAcc},
		        };
        }

        protected override IController GetController(ControllerContext ctx)
        {
            return new OpeningSyncStep3Controller();
        }
    }




    /// <summary>
    /// 客户端控制器
    /// </summary>
    [ClientObject("Ufida.T.SM.FC.Client.OpeningSyncStep3Controller")]
    public class OpeningSyncStep3Controller : OpeningSyncStepController
    {
        private GridHelper gh;
        private HtmlGenericControl divdocSerachCondition;
        private TableInfo gridInfo;

        /// <summary>
        /// Starts empty. If nothing sets it before rendering, the script line becomes var
        /// RowCount='';.
        /// </summary>
        public string RowCount = string.Empty;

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
            AddJsFile("FI/FC/PeriodBeginSync/JS/OpeningSyncStep3.js");
        }

        protected override void RenderJsContent(List<string> render)
        {
            base.RenderJsContent(render);

            // Added after the base script content. For a RowCount of "25" the line written is var
            // RowCount='25'; so the value always reaches the script as a string.
            render.Add($"var RowCount='{RowCount}';");
        }

        protected override void Init(ControllerContext context)
       {
           base.Init(context);
           this.divdocSerachCondition = context.Controls["divPeriodBeginSyncAcc"] as HtmlGenericControl;
           // LoadTableInfo runs right after the helper is built, loading the "PeriodBeginSyncAccs"
           // table definition on every Init.
           this.gh = new GridHelper(this.divdocSerachCondition, "PeriodBeginSyncAccs");
           this.gh.LoadTableInfo();


       }

      

    }


}
