/*
 * Defines the account extraction page: a title, a grid panel, up and down image buttons, and Save
 * and Cancel buttons, each wired to client script. Page_PreLoad sizes the grid and adds the
 * controls. Page_LoadComplete queues a localized prompt before the base handling runs.
 * CollectControls returns all six controls by ID for the base view, and CreateController lazily
 * builds one AccountExtractController.
 */
using System.Collections.Generic;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base;
using CAP.Base.BPD;
using Ufida.T.SM.UIP;
using Ufida.T.SM.General.UIP;



namespace Lanmeria.EAP.RWS.UIP.FI.FC.AccountRule
{
    public class AccountExtractPage : Ufida.T.SM.FC.UIP.FCView
    {


        readonly HtmlTitle pageTitle = new HtmlTitle
        {
            ID = "pageTitle"
        };
        readonly Panel gridContainer = new Panel
        {
            ID = "gridContainer"
        };
        /// <summary>
        /// The click script returns movebtn_Click_Handler's result, so that handler decides whether
        /// the default action proceeds; the tooltip shows Ctrl+Up, and btDown passes 'down' and
        /// shows Ctrl+Down.
        /// </summary>
        readonly ImageButton btUP = new ImageButton
        {
            ID = "btUP",
            ToolTip = "(Ctrl+↑)",
            OnClientClick = "return movebtn_Click_Handler('up');"
        };
        readonly ImageButton btDown = new ImageButton
        {
            ID = "btDown",
            ToolTip = "(Ctrl+↓)",
            OnClientClick = "return movebtn_Click_Handler('down');"
        };
        /// <summary>
        /// The trailing "return false" cancels the browser's default button action after
        /// controller.save() has run; btnCancel does the same after btncancel_click().
        /// </summary>
        readonly Button btnok = new Button
        {
            ID = "btnok",
            CssClass = "btn_normal",
            OnClientClick = "controller.save();return false;"
        };
        readonly Button btnCancel = new Button
        {
            ID = "btnCancel",
            CssClass = "btn_normal",
            OnClientClick = "btncancel_click();return false;"
        };

        protected override void Page_PreLoad()
        {
            this.AddControls(this.pageTitle);
            // The size comes from an inline style of 420 by 250 pixels rather than from the
            // Panel's Height and Width properties.
            gridContainer.AddStyle("width:420px;height:250px;");
            this.AddControls(this.gridContainer);

            this.AddControls(this.btUP);
            this.AddControls(this.btDown);
            this.AddControls(this.btnok);
            this.AddControls(this.btnCancel);

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Pairs the literal expression text, as Id, with the resolved
            // FC_AccountExtract_CompagesCue resource, queued before the base handler.
            context.AddResults(new ReplaceTextResult
            {
                Id = @"GetGlobalResourceObject(""FC"", ""FC_AccountExtract_CompagesCue"")",
                Text = GetGlobalResourceObject("FC", "FC_AccountExtract_CompagesCue")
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
            controlList.Add("btUP");
            controlList.Add("btDown");
            // Every name must match a control ID added in Page_PreLoad; FindControl does the
            // lookup, and Dictionary.Add throws on a duplicate name.
            foreach (string controlName in controlList)
            {
                controlsDic.Add(controlName, this.FindControl(controlName));
            }
            return controlsDic;
        }

        IController controller;

        protected override IController CreateController()
        {
            if (controller == null)
            {
                controller = new Ufida.T.SM.FC.UIP.AccountExtractController();
            }
            return controller;
        }
    }
}
