/*
 * Defines the document summary rule page. It holds the hidden fields sumId, sumTS and
 * IsPeriodOver, a label and a 60-character text box for the summary type, a scrolling grid
 * container, and two more labels. Page_PreLoad styles the controls and adds them in order.
 * CollectControls returns eight of them by name for the base FC view, and CreateController
 * supplies a single DocSummaryRuleController.
 */
using System.Collections.Generic;
using Ufida.T.SM.UIP;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using CAP.Base.BPD;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.DotNet.Footstone.WebControls;
using Ufida.T.BAP.Base;
using Ufida.T.SM.General.UIP;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.DocSummaryRule
{
    public class UIDocSummary : Ufida.T.SM.FC.UIP.FCView
    {

        readonly HiddenField sumId = new HiddenField
        {
            ID = "sumId"
        };
        readonly HiddenField sumTS = new HiddenField
        {
            ID = "sumTS"
        };
        readonly HiddenField isPeriodOver = new HiddenField
        {
            ID = "IsPeriodOver"
        };
        readonly Label lbSummaryType = new Label
        {
            ID = "lbSummaryType"
        };
        /// <summary>
        /// MaxLength caps the input at 60 characters; the width is given as "200" with no unit
        /// suffix, unlike the "600px" of label3.
        /// </summary>
        readonly TextBox tbSummaryType = new TextBox
        {
            ID = "tbSummaryType",
            Width = new Unit("200"),
            MaxLength = 60
        };
        readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div")
        {
            ID = "gridContainer"
        };
        readonly Label label2 = new Label
        {
            ID = "label2",
            CssClass = "tipClass"
        };
        readonly Label label3 = new Label
        {
            ID = "label3",
            Width = new Unit("600px")
        };
        #region IViewComponent Members
        protected override void Page_PreLoad()
        {
            this.AddControls(this.sumId);
            this.AddControls(this.sumTS);
            this.AddControls(this.isPeriodOver);
            lbSummaryType.Font.Size = new FontUnit("12px");
            this.AddControls(this.lbSummaryType);
            this.AddControls(this.tbSummaryType);

            // A fixed 650px height with overflow:scroll keeps both scrollbars shown, so a long
            // grid scrolls inside the div instead of stretching the page.
            gridContainer.AddStyle("position:relative;height:650px; overflow:scroll;");

            this.AddControls(this.gridContainer);
            this.AddControls(this.label2);
            this.AddControls(this.label3);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlsDic = new Dictionary<string, Control>();
            List<string> controlList = new List<string>();
            controlList.Add("lbSummaryType");
            controlList.Add("tbSummaryType");
            controlList.Add("gridContainer");
            controlList.Add("label2");
            controlList.Add("label3");
            controlList.Add("sumId");
            controlList.Add("sumTS");
            controlList.Add("isPeriodOver");

            // FindControl resolves each name against the IDs set above and its result is stored
            // under that name; Dictionary.Add throws if a name repeats.
            foreach (string controlName in controlList)
            {
                controlsDic.Add(controlName, this.FindControl(controlName));
            }


            return controlsDic;
        }

        IController controller;
        #endregion

        /// <summary>
        /// Builds the controller on the first call and returns that same object on every later
        /// call.
        /// </summary>
        protected override IController CreateController()
        {
            if (controller == null)
            {
                controller = new Ufida.T.SM.FC.UIP.DocSummaryRuleController();
            }
            return controller;
        }
    }
}
