/*
 * Builds a page laid out as frames from three request values: operator type, subsystem id and
 * formula name. Page_Load calls InitForm, which reads the values into the protected fields and
 * builds the frameset markup. Page_LoadComplete then sends each field as a text replacement, so
 * InitForm must run first. Each value is also passed, URL-encoded, to the left, main and bottom
 * child pages.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.UFWeb.UI;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Flows;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.Ref
{
    public class RefPage : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
    {
        protected override void Page_PreLoad()
        {

        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // frameInfo is sent as-is because it is the frameset markup itself; the three plain
            // values are HTML-encoded so they show as text.
            context.AddResults(new ReplaceTextResult { Id = "frameInfo", Text = frameInfo });
            context.AddResults(new ReplaceTextResult { Id = "operatorType", Text = HttpUtility.HtmlEncode(operatorType) });

            context.AddResults(new ReplaceTextResult { Id = "subSysId", Text = HttpUtility.HtmlEncode(subSysId) });
            context.AddResults(new ReplaceTextResult { Id = "formulaName", Text = HttpUtility.HtmlEncode(formulaName) });
            base.Page_LoadComplete(context);
        }    
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing signed-in user goes to HandleException before the form is built.
            if (this.CurrentUser == null)
            {
                HandleException();
            }
            InitForm();
        }

        /// <summary>
        /// Filled by InitForm and read by Page_LoadComplete; empty until InitForm runs.
        /// </summary>
        protected string frameInfo = string.Empty;
        protected string formulaName = string.Empty;
        protected string operatorType = string.Empty;
        protected string subSysId = string.Empty;




        protected override void InitForm()
        {
            this.operatorType = HttpGetter.GetString(OperateTypeParaName);
            this.subSysId = HttpGetter.GetString("SubSysId");
            this.formulaName = HttpGetter.GetString("formulaName");

            // The match ignores case, so "GET" also picks the first title; any other name leaves
            // Title unchanged.
            if (this.formulaName.ToLower() == "get")
            {
                this.Title = "模版取数";
            }
            else if (this.formulaName.ToLower() == "getdata")
            {
                this.Title = "报表取数";
            }
            this.SetSubSys(subSysId);
            // URL-encoding keeps a value containing & or = from splitting the query string.
            string query = "OperatorType=" + HttpUtility.UrlEncode(operatorType) + "&SubSysId=" + HttpUtility.UrlEncode(subSysId) + "&formulaName=" + HttpUtility.UrlEncode(formulaName);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The outer frameset has a top area taking the remaining height and a 25-pixel bottom
            // strip; the inner frameset splits the top into a 195-pixel left frame and the main
            // frame.
            sb.Append("<frameset rows=\"*,25\" frameborder=\"no\" border=\"0\" framespacing=\"0\">");
            sb.Append("<frameset rows=\"*\" cols=\"195,*\" framespacing=\"0\" frameborder=\"no\" id=\"parent11\" name=\"parent21\"  border=\"0\" bordercolor=\"#C2D3DF\">");
            sb.Append(("<frame src=\"left.aspx?" + query + "\"  name=\"leftFrame\" scrolling=\"No\" frameborder=\"no\" id=\"leftFrame\" />"));
            sb.Append(("<frame src=\"main.aspx?" + query + "\"  name=\"mainFrame\" id=\"mainFrame\" />"));
            sb.Append("</frameset>");
            sb.Append(("<frame src=\"bottom.aspx?" + query + "\"  name=\"bottomFrame\" scrolling=\"No\" noresize=\"noresize\" id=\"bottomFrame\" />"));
            sb.Append("</frameset>");

            this.frameInfo = sb.ToString();
        }
    }
}
