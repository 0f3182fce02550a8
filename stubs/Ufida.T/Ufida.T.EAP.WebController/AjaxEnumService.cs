// Stand-in for Ufida.T.EAP.WebController.AjaxEnumService: the enums that the web pages keep for the browser's scripts.
// The stand-ins keep no such copy, so after a change there is nothing to refresh.
namespace Ufida.T.EAP.WebController
{
    public static class AjaxEnumService
    {
        public static void Refresh()
        {
        }
    }
}
