// Stand-in for Lanmeria.EAP.RWS.UIP.Properties.Resources, the web project's own string resources, which the first commit
// doesn't ship: each string reads as its name.
namespace Lanmeria.EAP.RWS.UIP.Properties
{
    public static class Resources
    {
        public static string print_textview_setbill
        {
            get { return "print_textview_setbill"; }
        }

        public static string print_textview_billnum
        {
            get { return "print_textview_billnum"; }
        }
    }
}
