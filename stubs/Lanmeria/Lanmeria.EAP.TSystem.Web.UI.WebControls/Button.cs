// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Button: System.Web's Button, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class Button : System.Web.UI.WebControls.Button
    {
        /// <summary>Adds CSS declarations ("name: value; ...") to the button's style.</summary>
        public void AddStyle(string style)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, style);
        }

        public new ClientIDMode ClientIDMode
        {
            get { return (ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }
    }
}
