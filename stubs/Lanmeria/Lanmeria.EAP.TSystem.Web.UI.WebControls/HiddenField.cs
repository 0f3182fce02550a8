// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField: System.Web's HiddenField, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class HiddenField : System.Web.UI.WebControls.HiddenField
    {
        public dynamic Font { get; set; }

        public new Lanmeria.EAP.TSystem.Web.UI.ClientIDMode ClientIDMode
        {
            get { return (Lanmeria.EAP.TSystem.Web.UI.ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }

        public void AddStyle(string p0)
        {
            throw new System.NotImplementedException();
        }
    }
}
