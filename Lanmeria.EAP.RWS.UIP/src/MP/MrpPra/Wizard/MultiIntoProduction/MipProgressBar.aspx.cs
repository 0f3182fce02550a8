/*
 * Backs a progress page that starts a multi-step run for the current user and reports its state to
 * a polling client. RunAlgorithm clears this user's cached failure entries and temporary data,
 * builds BOM relations, reads the saved options and hands them to RunFirstStep on the service
 * returned by getAyncService. GetStatus then reads the same per-user cache key: a cached failed
 * step produces a "3_..." error string, and otherwise the step status flags from QuerySteps are
 * joined with semicolons. For one particular error code, DataCheck also stores a table of BOMs
 * from GetUnAuditBOM in the session.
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
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Script.Serialization;
using Ufida.T.AA.DTO;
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
    [AjaxNamespace("MipProgressBar")]
    public class MipProgressBar : Ufida.T.BAP.Web.Base.TongPage
    {
        private readonly Panel panelInfo = new Panel() { ID = "panelInfo", GroupingText = "执行过程", Width = Unit.Pixel(320), Height = Unit.Pixel(230) };
        private readonly Label lblInventory = new Label { ID = "lblInventory" };
        private readonly Label lblAqSearch = new Label { ID = "lblAqSearch" };
        private readonly Label lblDistribute = new Label { ID = "lblDistribute" };
        private readonly Label lblResult = new Label { ID = "lblResult" };
        private readonly Label lblProduction = new Label { ID = "lblProduction" };
        private readonly Label lblDistributeMessage = new Label { ID = "lblDistributeMessage" };

        private delegate void AsyncEventHandler();

        /// <summary>
        /// Every label gets the same 12px font and is added to the page. The six labels are also
        /// listed in CollectControls, so a new label has to be added in both places.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // 添加大小
            lblInventory.Font.Size = new FontUnit("12px");
            this.AddControls(lblInventory);
            lblAqSearch.Font.Size = new FontUnit("12px");
            this.AddControls(lblAqSearch);
            lblDistribute.Font.Size = new FontUnit("12px");
            this.AddControls(lblDistribute);
            lblResult.Font.Size = new FontUnit("12px");
            this.AddControls(lblResult);
            lblProduction.Font.Size = new FontUnit("12px");
            this.AddControls(lblProduction);
            lblDistributeMessage.Font.Size = new FontUnit("12px");
            this.AddControls(lblDistributeMessage);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type with AjaxPro so client script can call the methods marked
            // AjaxMethod, which are GetStatus and RunAlgorithm.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MipProgressBar));
        }

        /// <summary>
        /// Builds a context whose view is this page. Any configuration element the new context
        /// leaves null is replaced with an empty one, so code that reads ConfigModule,
        /// ConfigSubsystem or ConfigController gets an object instead of null.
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

            // The controller type is named only in this string and resolved at runtime, so the
            // compiler does not check a renamed class or assembly.
            return Loader.LoadObjectByType<IController>("Ufida.T.MP.UIP.MipProgressBarController,Ufida.T.MP.UIP_RWS");

        }

        /// <remarks>
        /// 由前台重写此方法，注册需要支持OpenAccess序列化（ViewState）的控件
        /// </remarks>
        protected override Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            return new Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control> {

					{"lblInventory", lblInventory},
					{"lblAqSearch", lblAqSearch},
					{"lblDistribute", lblDistribute},
					{"lblResult", lblResult},
					{"lblProduction", lblProduction},
					{"lblDistributeMessage", lblDistributeMessage}

				};
        }

        /// <summary>
        /// Returns one of three string shapes: "3_step" for a cached failure with no error code,
        /// "3_step_code_message" for a cached failure with a code, or a semicolon list of step
        /// flags. The list ends with an extra segment when no step has failed, or is replaced by
        /// "3_n" when step n reports status 3.
        /// </summary>
        [AjaxMethod]
        public string GetStatus()
        {
            IMipVoucherService service = Ufida.T.EAP.Aop.ServiceFactory.getService<IMipVoucherService>();
            // The cache key is "MP04" followed by the user ID. RunAlgorithm uses the same key to
            // clear these entries before a new run.
            string uniqueKey = "MP04" + BusinessContext.Current.UserInfo.UserID;

            var falseStep = SCMSystem.GetCacheValue(uniqueKey, "MrpPraFalseStep");
            // A missing step entry maps to -1, which means no failure is cached. A stored value
            // has to parse as an integer.
            int step = falseStep == null ? -1 : int.Parse(falseStep.ToString());
            if (step != -1)
            {
                var error = SCMSystem.GetCacheValue(uniqueKey, "MrpPraErrorCode");
                if (SCMSystem.IsNullOrEmpty(error))
                {
                    // A failed step with no error code returns only the step, so step 2 gives
                    // "3_2".
                    return "3_" + step.ToString();
                }
                if (error.ToString() == "MP_Mip_00010")
                {
                    // Only this error code fills the session table through DataCheck before the
                    // message is built.
                    DataCheck();
                }
                // The resource class is the part of the code before its first underscore, and the
                // full code is the resource key. "MP_Mip_00010" is looked up as key "MP_Mip_00010"
                // in class "MP".
                string str = error.ToString().Trim().Split('_')[0];
                string message = GetGlobalResourceObject(str, error.ToString()).ToString();
                //处理json数据
                error = error.ToString().Replace("_", "&");
                // Replacing the code's underscores keeps the result splittable on "_" into four
                // fields. Step 2 with code MP_Mip_00010 gives "3_2_MP&Mip&00010_" followed by the
                // message.
                return "3_"+step.ToString() + "_" + error + "_" + message;
            }
            else
            {
                string info = string.Empty;
                // Each entry in the list is one step, in order, and its StatusFlag becomes one
                // segment of the result.
                List<MpCommonProcessDTO> list = service.QuerySteps(BusinessContext.Current.UserInfo.UserID, "MP04");
                for (int i = 0; i < list.Count; i++)
                {
                    string status = list[i].StatusFlag.ToString();
                    // The first step with status "3" replaces whatever was accumulated with "3_"
                    // plus its 1-based position and ends the loop. Statuses 2, 3, 1 therefore give
                    // "3_2".
                    if (status == "3")//报错
                    {
                        //找到错误位置
                        info = "3_" + (i + 1).ToString();
                        break;
                    }
                    if (i == 0)
                    {
                        info = status;
                    }
                    else
                    {
                        // Segments are joined with semicolons, so statuses 2, 2, 1 give "2;2;1".
                        info = info + ";" + status;
                    }
                }
                // Only a run with no failed step gets the extra segment. It is empty when the
                // third step's MessageTxt is empty, which turns "2;2;1" into "2;2;1;". Otherwise
                // it is that text formatted into resource MP_Nav_Mrp_Step3_DistributeMessage.
                if (info.IndexOf("3_") == -1)
                {
                    if (string.IsNullOrEmpty(list[2].MessageTxt))
                    {
                        info = info + ";";
                    }
                    else
                    {
                        string messageFormat = GetGlobalResourceObject("MP", "MP_Nav_Mrp_Step3_DistributeMessage").ToString();
                        string formatedText = string.Format(messageFormat, list[2].MessageTxt);
                        info = info + ";" + formatedText;
                    }
                }
                return info;
            }
        }

        /// <summary>
        /// Builds a four-column table from the BOMs that GetUnAuditBOM returns for the current
        /// user. It stores the table in the session under "MP_Common_DataCheck" plus the user ID.
        /// </summary>
        private void DataCheck()
        {
            var service = Ufida.T.EAP.Aop.ServiceFactory.getService<IMipVoucherService>();
            UserInfo user = BusinessContext.Current.UserInfo;
            IList list = service.GetUnAuditBOM(user.UserID);
            UFTable dt = new UFTable();
            dt.DataTable = new System.Data.DataTable();
            dt.DataTable.Columns.Add("RowNo");
            dt.DataTable.Columns.Add("inventoryCode");
            dt.DataTable.Columns.Add("inventoryName");
            dt.DataTable.Columns.Add("version");
            int index = 0;
            foreach (BOMDTO bom in list)
            {
                DataRow row = dt.DataTable.NewRow();
                // RowNo is 1-based, so the first BOM is row 1.
                row["RowNo"] = index + 1;
                row["inventoryCode"] = bom.Code;
                row["inventoryName"] = bom.Name;
                row["version"] = bom.Version;
                dt.DataTable.Rows.Add(row);
                index++;
            }

            // An empty result leaves any existing session entry untouched instead of storing an
            // empty table.
            if (dt.Count != 0)
            {
                SCMSession.SetSession("MP_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID, dt);
            }
        }

        /// <summary>
        /// Resets this user's state and starts the first step. It needs read-write session access.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void RunAlgorithm()
        {
            IMipVoucherService service = Ufida.T.EAP.Aop.ServiceFactory.getService<IMipVoucherService>();
            UserInfo user = BusinessContext.Current.UserInfo;
            string uniqueKey = "MP04" + user.UserID;
            // These cached entries are cleared first so that GetStatus does not report a failure
            // left over from an earlier run.
            SCMSystem.RemoveCacheValue(uniqueKey, "MrpPraErrorCode");
            SCMSystem.RemoveCacheValue(uniqueKey, "MrpPraFalseStep");
            SCMSystem.RemoveCacheValue(uniqueKey, "ResultCodeLength");

            // The steps run in this order: temporary data is cleared, BOM relations are generated,
            // then the options for "MP04" are read and passed to the first step.
            service.ClearTempDataForSecondStep(user.UserID);
            service.GenrateBomRelation(user.UserID);
            CommonAvailableOptionDTO opts = service.FindAvailableOption(user.UserID, "MP04");
            // The first step is called on the service from getAyncService, not on the one from
            // getService, which was used for the preparation calls above.
            var progressService = Ufida.T.EAP.Aop.ServiceFactory.getAyncService<IMipVoucherService>(null);
            progressService.RunFirstStep(user.UserID, opts);
        }
    }
}
