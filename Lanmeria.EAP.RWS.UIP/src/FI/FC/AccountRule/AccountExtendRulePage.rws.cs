/*
 * Defines the account extension rule page: a title, a fixed-size grid panel, and four buttons
 * whose onclick scripts call methods on a client-side controller object. Page_PreLoad adds the
 * controls. Page_LoadComplete queues a localized prompt text before the base handling runs.
 * CollectControls hands the controls back to the base view keyed by ID, and it disables the
 * editing buttons when the user's period is over. CreateController supplies one
 * AccountExtendRuleController per page instance.
 */
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Results;
using CAP.Base.BPD;
using Ufida.T.SM.UIP;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Base;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.SM.General.UIP;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.AccountRule
{
    public class AccountExtendRulePage : Ufida.T.SM.FC.UIP.FCView
    {
        readonly HtmlTitle pageTitle = new HtmlTitle
        {
            ID = "pageTitle"
        };
        readonly Panel gridContainer = new Panel
        {
            ID = "gridContainer",
            Height = new Unit("377px"),
            Width = new Unit("550px")
        };
        readonly HtmlInputButton btnSetOption = new HtmlInputButton
        {
            Value = "选项",
            ID = "btnSetOption"
        };
        readonly HtmlInputButton btnExtraData = new HtmlInputButton
        {
            Value = "提取",
            ID = "btnExtraData"
        };
        readonly HtmlInputButton btnok = new HtmlInputButton
        {
            ID = "btnok",
            Value="保存"
        };
        readonly HtmlInputButton btnCancel = new HtmlInputButton
        {
            ID = "btnCancel",
            Value="退出"
        };

        protected override void Page_PreLoad()
        {
            this.AddControls(this.pageTitle);
            this.AddControls(this.gridContainer);

            btnSetOption.Attributes["class"] = "btn_normal";
            // Each onclick calls a method by name on the client-side controller object
            // (showExtractRulePage, extractData, save, cancel), so renaming either side means
            // renaming the other.
            btnSetOption.Attributes["onclick"] = "controller.showExtractRulePage()";
            this.AddControls(this.btnSetOption);


            btnExtraData.Attributes["class"] = "btn_normal";
            btnExtraData.Attributes["onclick"] = "controller.extractData()";
            this.AddControls(this.btnExtraData);

            btnok.Attributes["class"] = "btn_normal";
            btnok.Attributes["onclick"] = "controller.save()";
            this.AddControls(this.btnok);

            btnCancel.Attributes["class"] = "btn_normal";
            btnCancel.Attributes["onclick"] = "controller.cancel()";
            this.AddControls(this.btnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // The Id is the literal text of the resource expression and the Text is its resolved
            // value, which pairs that placeholder string with the localized
            // FC_AccountExtend_CompagesCue text; it is queued before the base call.
            context.AddResults(new ReplaceTextResult
            {
                Id = @"GetGlobalResourceObject(""FC"", ""FC_AccountExtend_CompagesCue"")",
                Text = GetGlobalResourceObject("FC", "FC_AccountExtend_CompagesCue")
            });
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlsDic = new Dictionary<string, Control>();
            List<string> controlList = new List<string>();
            controlList.Add("pageTitle");
            controlList.Add("gridContainer");
            controlList.Add("btnok");
            controlList.Add("btnCancel");
            controlList.Add("btnSetOption");
            controlList.Add("btnExtraData");
            // When the current user's period is over, Options, Extract and Save are disabled while
            // Exit stays usable; because this runs inside CollectControls, it takes effect each
            // time the controls are collected.
            if (BusinessContext.Current.UserInfo.IsPeriodOver)
            {
                btnSetOption.Disabled = true;
                btnExtraData.Disabled = true;
                btnok.Disabled = true;
            }
            foreach (string controlName in controlList)
            {
                // FindControl looks each control up by ID, so every name in the list must match an
                // ID set in the field initializers; Dictionary.Add throws on a repeated name.
                controlsDic.Add(controlName, this.FindControl(controlName));
            }
            return controlsDic;
        }

        IController controller;

        /// <summary>
        /// Creates the controller on the first call and returns the same instance on later calls
        /// for this page object.
        /// </summary>
        protected override IController CreateController()
        {
            if (controller == null)
            {
                controller = new Ufida.T.SM.FC.UIP.AccountExtendRuleController();
            }
            return controller;
        }
    }
}
