/*
 * Places six input buttons on the opening page and hands them to the base page. Page_PreLoad gives
 * each button a CSS class and fixed coordinates, then adds it. CollectControls stores each field
 * in the base property with the same number. The buttons come in open/cancel pairs that share a
 * position: 1 with 4, 2 with 5, 3 with 6. Client script reaches the page's Ajax methods through
 * the AjaxPro namespace OpeningAJax.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.GL.UIP.AI;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.Opening
{
    [AjaxPro.AjaxNamespace("OpeningAJax")]
    public class OpeningApp : BaseOpeningPage
    {
        private readonly HtmlInputButton btnopening1 = new HtmlInputButton
        {
            ID = "btnopening1"
        };
        private readonly HtmlInputButton btnopening4 = new HtmlInputButton
        {
            ID = "btnopening4"
        };
        private readonly HtmlInputButton btnopening2 = new HtmlInputButton
        {
            ID = "btnopening2"
        };
        private readonly HtmlInputButton btnopening5 = new HtmlInputButton
        {
            ID = "btnopening5"
        };
        private readonly HtmlInputButton btnopening3 = new HtmlInputButton
        {
            ID = "btnopening3"
        };
        private readonly HtmlInputButton btnopening6 = new HtmlInputButton
        {
            ID = "btnopening6"
        };
        protected override void Page_PreLoad()
        {
            #region 生成页面控制

            // The first pair sits at top 500, left 490. The open button and its cancel counterpart
            // use identical coordinates, so only the class and ID tell them apart.
            btnopening1.Attributes["class"] = "openbutton";
            btnopening1.AddStyle("top: 500px;left: 490px;");
            AddControls(btnopening1);
            btnopening4.Attributes["class"] = "cancelopenbutton";
            btnopening4.AddStyle("top: 500px;left: 490px;");
            AddControls(btnopening4);
            // The second pair uses the small variants of both classes and sits at top 940, left
            // 230.
            btnopening2.Attributes["class"] = "opensmallbutton";
            btnopening2.AddStyle("top: 940px;left: 230px;");
            AddControls(btnopening2);
            btnopening5.Attributes["class"] = "cancelopensmallbutton";
            btnopening5.AddStyle("top: 940px;left: 230px;");
            AddControls(btnopening5);
            // The third pair reuses the full-size classes of the first pair and sits at top 940,
            // left 700.
            btnopening3.Attributes["class"] = "openbutton";
            btnopening3.AddStyle("top: 940px;left: 700px;");
            AddControls(btnopening3);
            btnopening6.Attributes["class"] = "cancelopenbutton";
            btnopening6.AddStyle("top: 940px;left: 700px;");
            AddControls(btnopening6);

            #endregion 
        }

        protected override void CollectControls()
        {
            // Each base property receives the field whose ID ends in the same digit, so the
            // numbering here must stay aligned with the IDs declared above.
            BtnOpening1 = btnopening1;
            BtnOpening2 = btnopening2;
            BtnOpening3 = btnopening3;
            BtnOpening4 = btnopening4;
            BtnOpening5 = btnopening5;
            BtnOpening6 = btnopening6;

        }

        

        
    }
}
