// Stand-in for Ufida.T.UIP.Util.HelpControl: puts the container of a page's online help into its form, a div that names
// the page's address.
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Ufida.T.UIP.Util
{
    public class HelpControl
    {
        public static void PutContainer(object form, string p1)
        {
            Control container = form as Control;
            if (container == null)
            {
                return;
            }
            var help = new HtmlGenericControl("div") { ID = "helpContainer" };
            help.Attributes["data-help"] = p1;
            container.Controls.Add(help);
        }
    }
}
