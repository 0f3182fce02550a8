/*
 * Backs a second progress page, which starts a later run step with a page size and the user's
 * saved rule and then reports state to a polling client. RunAlgorithm clears four per-user cache
 * entries and the temporary generate-order data, reads the rule through FindRule and passes it
 * with pageSize to RunThridStep. GetStatus reads the "MP04"-plus-user-ID cache key, checking the
 * data-check status before the generate status. It returns "Exception_" plus a message,
 * "CheckError", "CheckSuccess", "GenerateSuccess" or "Wait". On a check error, it copies the
 * cached check table into the session key that MipProgressBar's DataCheck also writes.
 */
using AjaxPro;
using Aop.Api.Domain;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Configuration;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using com.ddtc.sc;
using com.ufida.security.digest;
using Gma.QrCodeNet.Encoding.Codes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Web.Script.Serialization;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Config;
using Ufida.T.BAP.Web.Logic;
using Ufida.T.BAP.Web.Upload;
using Ufida.T.BAP.Web.Util;
using Ufida.T.DI.BQ.Base;
using Ufida.T.EAP.AopBase;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.EAP.FileHandle.Interface;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Util;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.FI.Web.BQ.Constants;
using Ufida.T.FI.Web;
using Ufida.T.MP.Constants;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Implementation;
using Ufida.T.MP.Interface;
using Ufida.T.PMD.Web.BQ.Constants;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.UIP.Base.Common;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.DTO;
using Ufida.T.SM.Login.Interface;
using Ufida.T.SM.UIP.Checkin;
using Ufida.T.SM.UIP.Checkin.BQ.Constants;
using Ufida.T.SM.UIP.ResourceCommon;
using Ufida.T.StateMentAffair.Base;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.CommonDrillAnalyze;
using Ufida.T.Union.Tails.Core.Security;
using Ufida.T.Union.Tails.Core.Toolkit;
using Ufida.T.UpgradeAssistant;
using Ufida.T.ZTE.Base;
using Ufida.T;
using Lanmeria.EAP.TSystem.Diagnostics;
using Lanmeria.EAP.RWS.Base;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MultiIntoProduction
{
    [AjaxNamespace("MipProgressBarForGenerate")]
    public class MipProgressBarForGenerate : Ufida.T.BAP.Web.Base.TongPage
    {
        private readonly Panel panelInfo = new Panel() { ID = "panelInfo", GroupingText = "执行过程", Width = Unit.Pixel(220), Height = Unit.Pixel(130) };
        private readonly HiddenField hdnPageSize = new HiddenField { ID = "hdnPageSize" };
        private readonly Label lblCheck = new Label { ID = "lblCheck" };
        private readonly Label lblGenerate = new Label { ID = "lblGenerate" };

        private delegate void AsyncEventHandler();

        protected override void Page_PreLoad()
        {
            // The hidden field is added first, then both labels with a 12px font. All three are
            // also listed in CollectControls.
            this.AddControls(hdnPageSize);
            // 添加大小
            lblCheck.Font.Size = new FontUnit("12px");
            this.AddControls(lblCheck);
            lblGenerate.Font.Size = new FontUnit("12px");
            this.AddControls(lblGenerate);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with AjaxPro so client script can call GetStatus and
            // RunAlgorithm.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MipProgressBarForGenerate));
        }

        /// <summary>
        /// Any configuration element the new context leaves null is replaced with an empty one, so
        /// readers of the context do not get null.
        /// </summary>
        protected override ControllerContext GetControllerContext()
        {

            ControllerContext context = new ControllerContext { View = this };
            if (context.ConfigModule == null)
            {
                context.ConfigModule = new ModuleElement();
            }
            if (context.ConfigSubsystem == null)
            {
                context.ConfigSubsystem = new SubsystemElement();
            }
            if (context.ConfigController == null)
            {
                context.ConfigController = new ControllerElement();
            }
            return context;

        }

        protected override IController GetController(ControllerContext ctx)
        {

            // The controller is named only in this string and resolved at runtime, so the compiler
            // does not check a renamed type.
            return Loader.LoadObjectByType<IController>("Ufida.T.MP.UIP.MipProgressBarForGenerateController,Ufida.T.MP.UIP_RWS");

        }

        /// <remarks>
        /// 由前台重写此方法，注册需要支持OpenAccess序列化（ViewState）的控件
        /// </remarks>
        protected override Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            return new Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control> {

					{"lblCheck", lblCheck},
					{"lblGenerate", lblGenerate},
					{"hdnPageSize", hdnPageSize}

				};
        }

        /// <summary>
        /// Data-check results take priority over generate results. A check status that matches none
        /// of the three compared values falls through to the generate status.
        /// </summary>
        [AjaxMethod]
        public string GetStatus()
        {
            IMipVoucherService service = Ufida.T.EAP.Aop.ServiceFactory.getService<IMipVoucherService>();
            string uniqueKey = "MP04" + BusinessContext.Current.UserInfo.UserID;
            var check = SCMSystem.GetCacheValue(uniqueKey, "MipCheckDataStatus");
            if (check != null)
            {
                // Both exception branches read the same message entry. If that entry is missing,
                // the result is just "Exception_".
                if (check.ToString() == ProessBarStatus.EXCEPTION)
                {
                    object message = SCMSystem.GetCacheValue(uniqueKey, "MipExceptionMessage");
                    return "Exception_" + message;
                }
                else if (check.ToString() == ProessBarStatus.ERROR)
                {
                    // The status is not removed here, so every later poll returns "CheckError"
                    // again and rewrites the session table. A cached value that is not a UFTable
                    // is stored as null.
                    UFTable dt = SCMSystem.GetCacheValue(uniqueKey, "MipCheckDataTable") as UFTable;
                    SCMSession.SetSession("MP_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID, dt);

                    return "CheckError";
                }else if (check.ToString() == ProessBarStatus.SUCCESS)
                {
                    // Removing the status makes "CheckSuccess" a one-time reply. The next poll
                    // skips to the generate status.
                    SCMSystem.RemoveCacheValue(uniqueKey, "MipCheckDataStatus");
                    return "CheckSuccess";
                }
            }
            var generate = SCMSystem.GetCacheValue(uniqueKey, "MipGenerateStatus");
            if (generate != null)
            {
                if (generate.ToString() == ProessBarStatus.EXCEPTION)
                {
                    object message = SCMSystem.GetCacheValue(uniqueKey, "MipExceptionMessage");
                    return "Exception_" + message;
                }
                else if (generate.ToString() == ProessBarStatus.SUCCESS)
                {
                    return "GenerateSuccess";
                }
                else
                {
                    // Any generate status other than exception or success is reported as "Wait".
                    return "Wait";
                }
            }
            // With neither status cached, for example right after RunAlgorithm cleared them, the
            // client is told to wait.
            return "Wait";
        }

        /// <summary>
        /// Resets this user's state and starts the step with the page size sent by the client. It
        /// needs read-write session access.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void RunAlgorithm(int pageSize)
        {
            IMipVoucherService service = Ufida.T.EAP.Aop.ServiceFactory.getService<IMipVoucherService>();
            UserInfo user = BusinessContext.Current.UserInfo;
            string uniqueKey = "MP04" + user.UserID;
            // All four entries that GetStatus reads are cleared, so an earlier run's status,
            // message or table is not reported for this one.
            SCMSystem.RemoveCacheValue(uniqueKey, "MipCheckDataStatus");
            SCMSystem.RemoveCacheValue(uniqueKey, "MipExceptionMessage");
            SCMSystem.RemoveCacheValue(uniqueKey, "MipGenerateStatus");
            SCMSystem.RemoveCacheValue(uniqueKey, "MipCheckDataTable");
            Ufida.T.EAP.Aop.ServiceFactory.getService<IMIPSourceRelationService>().ClearTempDataForGenerateOrder(user.UserID, "MP04".ToString());
            // The rule comes from the same FindRule call that MipRule.SetRule uses to fill its
            // form.
            MipRuleDTO opts = service.FindRule(user.UserID);
            var progressService = Ufida.T.EAP.Aop.ServiceFactory.getAyncService<IMipVoucherService>(null);
            // The step is called on the service from getAyncService, not on the one from
            // getService above.
            progressService.RunThridStep(user.UserID, pageSize, opts);
        }
    }
}
