// Stand-in for the TSystem list controls' AddRange of TSystem list items: the items go into System.Web's collection of the
// control (a TSystem ListItem stands for one of System.Web's).
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public static class ListItemCollectionExtensions
    {
        public static void AddRange(this System.Web.UI.WebControls.ListItemCollection items, ListItem[] added)
        {
            foreach (ListItem item in added)
            {
                items.Add(item);
            }
        }
    }
}
