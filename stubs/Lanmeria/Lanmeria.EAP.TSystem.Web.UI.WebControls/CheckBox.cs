// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox: System.Web's CheckBox, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class CheckBox : System.Web.UI.WebControls.CheckBox
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public new Lanmeria.EAP.TSystem.Web.UI.ClientIDMode ClientIDMode
        {
            get { return (Lanmeria.EAP.TSystem.Web.UI.ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }

        public new TextAlign TextAlign
        {
            get { return (TextAlign)base.TextAlign; }
            set { base.TextAlign = (System.Web.UI.WebControls.TextAlign)value; }
        }
    }
}
