// Stand-in for a startup script that the page registered (ClientScriptManager.Scripts): its key and its text.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class ClientScriptItem
    {
        public string Name { get; set; }
        public string Script { get; set; }
    }
}
