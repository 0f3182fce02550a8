/*
 * Renders the collaboration home page. On a first, non-postback load it syncs and shows the cloud
 * organisation name, shows the invite link only to users the collaboration service reports as
 * account managers, and records a page-open statistic. Client script then calls
 * GetClientScriptDataArr to get script data for a menu code, and calls Statistics to record clicks
 * that need no data back. Both controls are added in Page_PreLoad, before Page_Load fills them in.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.GZQ.UIP;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("CollaborationDefault")]
    public class CollaborationDefault : PageAspx
    {
        #region 控件声明

        /// <summary>
        /// Span for the organisation title; its text is set only on a non-postback load.
        /// </summary>
        private readonly HtmlGenericControl orgName = new HtmlGenericControl("span")
        {
            ID = "orgName"
        };

        /// <summary>
        /// Invitation link, hidden by default; the void href means following it navigates nowhere,
        /// and Page_Load makes it visible for account managers.
        /// </summary>
        private readonly HtmlAnchor hySendInvitation = new HtmlAnchor()
        {
            HRef = "javascript:void(0)",
            ID = "hySendInvitation",
            Visible = false
        };

        #endregion

        #region 私有方法

        protected override void Page_PreLoad()
        {
            AddControls(new Control[] { orgName });
            hySendInvitation.Attributes["class"] = "linka";
            AddControls(new Control[] { hySendInvitation });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // The sync runs before the name is read below for the title.
                var cloudApp = ServiceFactory.getService() as ICloudAppService;
                cloudApp.SyncCloudOrgName(TPContext.Current.User.DataSource);

                // Registering this type is what exposes the [AjaxMethod] members below to client
                // script.
                Utility_RWS.RegisterTypeForAjax(typeof(CollaborationDefault));

                var cloudService = ServiceFactory.getService() as ICloudAppService;
                // The fixed suffix is appended even when the name is empty, which leaves just the
                // suffix.
                orgName.InnerText = cloudService.GetCloudOrgName() + "协同办公平台";

                ICollaborationAppService collaboraionService = ServiceFactory.getService() as ICollaborationAppService;
                hySendInvitation.Visible = collaboraionService.IsCurUserAccManagerAuth();

                StatisticHelper.RecordPageOpen("00580028601001");
            }
        }

        #endregion

        #region 客户端回调方法

        /// <summary>
        /// Records a usage statistic for the clicked entry, then returns the script data for code
        /// from a CSPUrlManager built on rootUrl. Unknown codes record nothing but still reach
        /// CSPUrlManager unchanged. TSubscribe records its own statistic and is then looked up as
        /// CSPSubsRpt, so both codes return the same data.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public string[] GetClientScriptDataArr(string code, string rootUrl)
        {
            switch (code)
            {
                case "GZQNotice": StatisticHelper.RecordAction("00580028600001"); break;
                case "GZQApprove": StatisticHelper.RecordAction("00580028600002"); break;
                case "GZQTodo": StatisticHelper.RecordAction("00580028600003"); break;
                case "GZQWorkReport": StatisticHelper.RecordAction("00580028600004"); break;
                case "GZQVacation": StatisticHelper.RecordAction("00580028600005"); break;
                case "GZQCheckin": StatisticHelper.RecordAction("00580028600007"); break;
                case "GZQCircle": StatisticHelper.RecordAction("00580028600009"); break;
                case "GZQContact": StatisticHelper.RecordAction("00580028600010"); break;
                case "CSPSubsRpt": StatisticHelper.RecordAction("00580028600015"); break;
                case "TSubscribe":
                    StatisticHelper.RecordAction("00580028600013");
                    code = "CSPSubsRpt";
                    break;
                default:
                    break;
            }
            return new CSPUrlManager(rootUrl).GetClientScriptDataArr(code);
        }
        /// <summary>
        /// Records a statistic for menu entries that need no data back; unknown menu codes are
        /// ignored.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public void Statistics(string menuCode)
        {
            switch (menuCode)
            {
                case "MobileCheckIn":
                    StatisticHelper.RecordAction("00580028600006");
                    return;
                case "MobileMeeting":
                    StatisticHelper.RecordAction("00580028600008");
                    return;
                case "MobileApprove":
                    StatisticHelper.RecordAction("00580028600011");
                    return;
                case "TSubscribeReport":
                    StatisticHelper.RecordAction("00580028600012");
                    return;
                case "SendInvitation":
                    StatisticHelper.RecordAction("00580028600014");
                    return;
                case "CollaborationIntroduce":
                    StatisticHelper.RecordAction("00580028600016");
                    return;
                default:
                    return;
            }
        }
        #endregion
    }
}
