/*
 * Drives a wizard's run step through Ajax calls from the browser. SetAlgorithmContext prepares the
 * service's context and steps. RunAlgorithm does its preparatory reads on the request thread, then
 * hands the calculation to an asynchronous service. GetStatus reports each step's flag as a
 * delimited string. RunAlgorithm, GetSourceType, SendMessage and SetRunStatus all read or change
 * one wizard context object, cached under "MrpPraVoucherWizardContext". That object must already
 * be cached, because each of them casts and dereferences it directly.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Constants;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.Aop;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.MP.UIP;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.SM.MessageCenter.Interface;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.PRA
{
    //The class must be public, or ajax conversion will fail
    [AjaxNamespace("PraProgressBar")]
    public class _4RunPra : NavigatorStepPage
    {
        /// <summary>
        /// Each label is given a 12px font in Page_PreLoad and then registered under its own ID in
        /// CollectControls.
        /// </summary>
        private readonly Label lblInventory = new Label() { ID = "lblInventory" };
        private readonly Label lblAqSearch = new Label() { ID = "lblAqSearch" };
        private readonly Label lblDistribute = new Label() { ID = "lblDistribute" };
        private readonly Label lblResult = new Label() { ID = "lblResult" };
        private readonly Label lblSuggestion = new Label() { ID = "lblSuggestion" };
        private readonly Label lblDistributeMessage = new Label() { ID = "lblDistributeMessage" };
        private delegate void AsyncEventHandler();
        protected override void Page_PreLoad()
        {
            lblInventory.Font.Size = new FontUnit("12px");
            AddControls(lblInventory);

            lblAqSearch.Font.Size = new FontUnit("12px");
            AddControls(lblAqSearch);

            lblDistribute.Font.Size = new FontUnit("12px");
            AddControls(lblDistribute);

            lblResult.Font.Size = new FontUnit("12px");
            AddControls(lblResult);

            lblSuggestion.Font.Size = new FontUnit("12px");
            AddControls(lblSuggestion);

            lblDistributeMessage.Font.Size = new FontUnit("12px");
            AddControls(lblDistributeMessage);


        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }



        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every load, postbacks included, and passes this page's type to
            // Utility_RWS.RegisterTypeForAjaxNonDefaultScript.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(_4RunPra));
        }


        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>
                {
                                       {"lblInventory",lblInventory},
                                       {"lblAqSearch",lblAqSearch},
                                       {"lblDistribute",lblDistribute},
                                       {"lblResult",lblResult},
                                       {"lblSuggestion",lblSuggestion},
                                       {"lblDistributeMessage",lblDistributeMessage}
                };
        }

        /// <summary>
        ///  设置上下文环境
        /// </summary>
        [AjaxMethod]
        public void SetAlgorithmContext()
        {
            // Any exception from the service lookup or from either call is discarded, so the Ajax
            // call returns normally even when the context or steps were not set up.
            try
            {
                IPraVoucherService scService = ServiceFactory.getService() as IPraVoucherService;
                scService.SetAlgorithmContext();
                scService.InitSteps(false);
            }
            catch
            {
            }
        }



        /// <summary>
        /// 获得进度状态
        /// </summary>
        /// <returns>进度状态(以;分隔)</returns>
        [AjaxMethod]
        public string GetStatus()
        {
            IPraVoucherService scService = ServiceFactory.getService() as IPraVoucherService;
            // A step other than -1 signals an error. That path returns before the step list is
            // ever queried.
            int step = scService.GetMrpPraErrorStep();
            if (step != -1)
            {
                string errorCode = scService.GetMrpPraErrorCode();
                if (string.IsNullOrEmpty(errorCode))
                {
                    return "3_" + step.ToString();
                }
                // Underscores in the code become "&" because "_" separates the parts of the
                // result. For example, step 2 with code "E_01" returns "3_2_E&01", and step 2 with
                // no code returns "3_2".
                errorCode = errorCode.Replace("_", "&");
                return "3_" + step.ToString() + "_" + errorCode;
            }
            string status = "";
            List<StepMessageDTO> stepMessageList = scService.QuerySteps(false);
            // 返回的状态以;分隔
            for (int i = 0; i < stepMessageList.Count; i++)
            {
                // 取几个关键参数返回给页面显示
                string right = stepMessageList[i].StatusFlag.ToString();
                // A flag of "3" on any step discards the flags gathered so far and returns "3_"
                // plus that step's 1-based position. A third entry with flag 3, for example, gives
                // "3_3".
                if (right == "3")
                {
                    status = "3_" + (i + 1).ToString();
                    break;
                }
                // The first flag starts the string and each later flag is appended after ";", so
                // flags 1, 1 and 0 build "1;1;0".
                if (i == 0)
                {
                    status = right;
                }
                else
                {
                    status = status + ";" + right;
                }
            }
            // This is reached only when no "3_" marker was produced. The third step's message is
            // then appended as one more ";"-separated field, which stays empty when there is no
            // text, so flags 1, 1, 1 with no message give "1;1;1;". The list is indexed at
            // position 2, so it needs at least three steps.
            if (status.IndexOf("3_") == -1)
            {
                //采购完成的消息特殊处理
                if (stepMessageList[2].MessageTxt == "")
                {
                    status = status + ";";
                }
                else
                {
                    // The message text fills the resource pattern's first placeholder.
                    string sMessage = GetGlobalResourceObject("MP", "MP_Nav_Mrp_Step3_DistributeMessage").ToString();
                    status = status + ";" + string.Format(sMessage, stepMessageList[2].MessageTxt);
                }
            }
            return status;
        }

        /// <summary>
        /// 执行运算
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void RunAlgorithm()
        {
            // 运算前获取方案参数,因为异步时没有session,所以先取到本地线程再传给异步线程
            IPraVoucherService tempScService = ServiceFactory.getService() as IPraVoucherService;
            // The option and the BOM relation for the cached voucher's ID both come from the
            // synchronous service, so both are complete before the asynchronous run is started.
            ITimeAqOption timeAq = tempScService.FindPraOption();
            tempScService.GenrateBomRelation(((MrpPraWizardContex<PraVoucherDTO>)MPHelper.GetCacheValue("MrpPraVoucherWizardContext")).MrpPraVoucher.ID);

            // The run itself goes through getAyncService, and it receives timeAq as an argument.
            IPraVoucherService scService = ServiceFactory.getAyncService() as IPraVoucherService;

            // 运算实体
            PraVoucherDTO mrpVoucherDTO = ((MrpPraWizardContex<PraVoucherDTO>)MPHelper.GetCacheValue("MrpPraVoucherWizardContext")).MrpPraVoucher;
            // GetSourceType is called after GenrateBomRelation, so an unknown source aborts the
            // run only after the relation has already been generated.
            SourceTypeEnum sourceType = GetSourceType(); // 运算单据来源
            scService.RunAlgorithm(mrpVoucherDTO, sourceType, timeAq);
        }

        private SourceTypeEnum GetSourceType()
        {
            SourceTypeEnum sourceType;
            // A null or unrecognised source string falls to default and throws a bare Exception,
            // which stops RunAlgorithm before scService.RunAlgorithm is reached.
            switch (((MrpPraWizardContex<PraVoucherDTO>)MPHelper.GetCacheValue("MrpPraVoucherWizardContext")).PraWinzardComputeSource)
            {
                case "FromIntend_SaleOrder":
                    sourceType = SourceTypeEnum.Order;
                    break;
                case "FromOutSource_Manufacturer":
                    sourceType = SourceTypeEnum.Maker;
                    break;
                case "FromStock":
                    sourceType = SourceTypeEnum.Stock;
                    break;
                case "FromPurchaseRequisition":
                    sourceType = SourceTypeEnum.PurchaseRequisition;
                    break;
                default:
                    throw new Exception();
            }
            return sourceType;
        }

        /// <summary>
        /// 发送站内消息
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void SendMessage()
        {
            // 需要使用异步服务
            IVoucherMessageRule voucherMessageServiece = ServiceFactory.getAyncService() as IVoucherMessageRule;
            string messageCode = "MP2810";
            PraVoucherDTO mrpPraVoucher = ((MrpPraWizardContex<PraVoucherDTO>)MPHelper.GetCacheValue("MrpPraVoucherWizardContext")).MrpPraVoucher;
            // When the cached context holds no voucher, nothing is sent. The context object itself
            // must exist, or reading MrpPraVoucher above throws NullReferenceException.
            if (mrpPraVoucher != null)
            {
                string singleVoucherID = (mrpPraVoucher.ID).ToString();
                voucherMessageServiece.SendMessage(messageCode, SendState.Complete, singleVoucherID);
            }
        }

        /// <summary>
        /// 使用Ajax设置运算状态为运算完成
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void SetRunStatus()
        {
            ((MrpPraWizardContex<PraVoucherDTO>)MPHelper.GetCacheValue("MrpPraVoucherWizardContext")).MrpPraWinzardRunState = "Finish";
        }
    }
}
