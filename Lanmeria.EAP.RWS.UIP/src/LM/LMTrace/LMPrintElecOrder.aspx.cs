/*
 * Builds a page holding four hidden form inputs, all created with the same starting value and
 * added to the page before load. On the first request it registers the page type for AjaxPro and
 * has the inherited controller fill in initial values through InitWebValue; postbacks skip that
 * step.
 */
using System;
using System.Web;
using Ufida.T.LM.UIP;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.UIP.Base.Command;
using Ufida.T.UIP.Base.CommandEvent;
using Ufida.T.UIP.Util;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.WebControls;

namespace Lanmeria.EAP.RWS.UIP.LM.LMTrace
{
    /// <summary>
    /// Gives the client-side AjaxPro proxy for this class this namespace name, so scripts call its
    /// methods under it.
    /// </summary>
    [AjaxNamespace("LM_LMTrace_LMPrintElecOrder")]
    public class LMPrintElecOrder : LMPrintElecOrderController
    {
        /// <summary>
        /// Each hidden input uses one string for both ID and Name, so the posted field carries that
        /// name and keeps its starting value unless it is set later.
        /// </summary>
        private readonly HtmlInputHidden RequestData = new HtmlInputHidden { ID = "RequestData", Name = "RequestData", Value = "122321" };
        private readonly HtmlInputHidden EBusinessID = new HtmlInputHidden { ID = "EBusinessID", Name = "EBusinessID", Value = "122321" };
        private readonly HtmlInputHidden DataSign = new HtmlInputHidden { ID = "DataSign", Name = "DataSign", Value = "122321" };
        private readonly HtmlInputHidden IsPreview = new HtmlInputHidden { ID = "IsPreview", Name = "IsPreview", Value = "122321" };
        /// <summary>
        /// Runs during PreLoad, so the inputs are on the page before Page_Load and InitWebValue
        /// touch them.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(RequestData,DataSign,EBusinessID,DataSign,IsPreview);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        } 

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // An expiry of -1 minutes marks the response as already expired, so the browser
                // fetches the page again instead of reusing a cached copy.
                this.Response.Expires = -1;
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(LMPrintElecOrder));
                if (!this.IsPostBack)
                {
                    // Runs only on the first request; on a postback the inputs keep the values
                    // posted back by the browser.
                    this.InitWebValue();
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
    }
}
