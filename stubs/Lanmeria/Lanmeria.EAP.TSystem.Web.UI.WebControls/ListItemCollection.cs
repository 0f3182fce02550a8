// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItemCollection, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class ListItemCollection
    {
        public void Add(ListItem li)
        {
            throw new NotImplementedException();
        }
    }
}
