// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItemCollection: a handle on System.Web's list item collection,
// which it converts into and from; its items are the platform's ListItem handles.
using System.Collections;

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class ListItemCollection : IEnumerable
    {
        private readonly System.Web.UI.WebControls.ListItemCollection items;

        public ListItemCollection() : this(new System.Web.UI.WebControls.ListItemCollection())
        {
        }

        private ListItemCollection(System.Web.UI.WebControls.ListItemCollection items)
        {
            this.items = items;
        }

        public void Add(ListItem li)
        {
            items.Add(li);
        }

        public bool Contains(ListItem li)
        {
            return items.Contains(li);
        }

        public void Remove(ListItem li)
        {
            items.Remove(li);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ListItem this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>The item of the value; null where none has it.</summary>
        public ListItem FindByValue(string value)
        {
            return items.FindByValue(value);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (System.Web.UI.WebControls.ListItem item in items)
            {
                yield return (ListItem)item;
            }
        }

        public static implicit operator System.Web.UI.WebControls.ListItemCollection(ListItemCollection collection)
        {
            return collection == null ? null : collection.items;
        }

        public static implicit operator ListItemCollection(System.Web.UI.WebControls.ListItemCollection collection)
        {
            return collection == null ? null : new ListItemCollection(collection);
        }
    }
}
