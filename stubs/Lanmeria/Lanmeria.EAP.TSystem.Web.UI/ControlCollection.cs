// Stand-in for Lanmeria.EAP.TSystem.Web.UI.ControlCollection: a page's controls as the platform's controls — those that
// the page added, in order, each as a TSystem Control (itself where it is one, else a Control that stands for it).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class ControlCollection : IEnumerable<Control>
    {
        private readonly List<System.Web.UI.Control> controls = new List<System.Web.UI.Control>();
        private readonly Action<System.Web.UI.Control> add;

        /// <summary>A collection whose Add hands the control to the page's host (add), which records it here.</summary>
        public ControlCollection(Action<System.Web.UI.Control> add)
        {
            this.add = add;
        }

        private readonly System.Web.UI.ControlCollection children;

        /// <summary>A control's own children (System.Web's collection), as the platform's controls.</summary>
        public ControlCollection(System.Web.UI.ControlCollection children) : this(children.Add)
        {
            this.children = children;
        }

        public int Count
        {
            get { return children != null ? children.Count : controls.Count; }
        }

        public Control this[int index]
        {
            get { return Control.Of(children != null ? children[index] : controls[index]); }
        }

        /// <summary>Adds a control to the page, as the page's AddControls does.</summary>
        public void Add(System.Web.UI.Control child)
        {
            add(child);
        }

        /// <summary>Records a control that the page added (the host's part).</summary>
        internal void Record(System.Web.UI.Control child)
        {
            if (child != null && !controls.Contains(child))
            {
                controls.Add(child);
            }
        }

        /// <summary>Drops a control from the page's list (the page that moved it into another control renders it there).</summary>
        public void Remove(System.Web.UI.Control child)
        {
            Control handle = child as Control;
            controls.Remove(handle != null ? handle.Target : child);
        }

        public IEnumerator<Control> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
