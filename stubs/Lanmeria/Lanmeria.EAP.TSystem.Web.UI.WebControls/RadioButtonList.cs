// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButtonList: System.Web's RadioButtonList, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class RadioButtonList : System.Web.UI.WebControls.RadioButtonList
    {
        public new RepeatDirection RepeatDirection
        {
            get { return (RepeatDirection)base.RepeatDirection; }
            set { base.RepeatDirection = (System.Web.UI.WebControls.RepeatDirection)value; }
        }

        public bool MustRenderHtml { get; set; }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public new TextAlign TextAlign
        {
            get { return (TextAlign)base.TextAlign; }
            set { base.TextAlign = (System.Web.UI.WebControls.TextAlign)value; }
        }
    }
}
