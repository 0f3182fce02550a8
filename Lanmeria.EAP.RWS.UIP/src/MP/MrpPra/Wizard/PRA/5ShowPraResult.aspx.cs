/*
 * Shows the wizard's result step: three labels styled in Page_PreLoad and two panels whose
 * visibility is reported to the client. The labels are added to the page, and CollectControls
 * passes them, together with the panels, to the base page. After the base load completes,
 * Page_LoadComplete turns each panel's Visible flag into a CSS display value. That value is sent
 * as a ReplaceTextResult keyed by the panel ID.
 */
using System.Collections.Generic;
using System.Drawing;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.BAP.Web.PageStaticize;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.MP.UIP;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.PRA
{
    public class _5ShowPraResult : NavigatorStepPage
    {
        /// <summary>
        /// The panels are never passed to AddControls, only to CollectControls; their Visible state
        /// is read in Page_LoadComplete.
        /// </summary>
        private readonly Panel panelInfo = new Panel() { ID = "panelInfo" };
        private readonly Panel panelError = new Panel() { ID = "panelError" };
        private readonly Label lblPurchaseSuggestion = new Label() { ID = "lblPurchaseSuggestion" };
        private readonly Label lblPurchaseSuggestionInstruction = new Label() { ID = "lblPurchaseSuggestionInstruction" };
        private readonly Label lblMessage = new Label() { ID = "lblMessage" };

        protected override void Page_PreLoad()
        {
            // 建议采购
            lblPurchaseSuggestion.Font.Size = new FontUnit("12px");
            lblPurchaseSuggestion.Font.Bold = true;

            AddControls(lblPurchaseSuggestion);

            // 建议采购生成说明
            lblPurchaseSuggestionInstruction.Font.Size = new FontUnit("12px");

            AddControls(lblPurchaseSuggestionInstruction);

            //提示消息
            lblMessage.Font.Size = new FontUnit("12px");
            lblMessage.Font.Bold = true;

            AddControls(lblMessage);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // The base method runs first, so any visibility change it makes is reflected in the
            // values sent below.
            base.Page_LoadComplete(context);

            // Visible true maps to "block" and false to "none", and each panel gets its own
            // ReplaceTextResult.
            string panelInfoDisplay = "none";
            if (panelInfo.Visible)
            {
                panelInfoDisplay = "block";
            }
            string panelErrorDisplay = "none";
            if (panelError.Visible)
            {
                panelErrorDisplay = "block";
            }

            context.AddResults(new ReplaceTextResult { Id = "panelInfo", Text = panelInfoDisplay });
            context.AddResults(new ReplaceTextResult { Id = "panelError", Text = panelErrorDisplay });
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>
                {
                                       {"lblPurchaseSuggestion",lblPurchaseSuggestion},
                                       {"lblPurchaseSuggestionInstruction",lblPurchaseSuggestionInstruction},
                                         {"panelInfo",panelInfo},
                                        {"panelError",panelError},
                                        {"lblMessage",lblMessage}
                };
        }
    }
}
