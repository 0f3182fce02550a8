// Stand-in for Ufida.T.EAP.DataStruct.Context.ImageToolbarItem, which no part holds: one button of an ImageToolbar (its
// text, the id that the toolbar's click event is given, whether it is enabled and shown).
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ImageToolbarItem
    {
        public ImageToolbarItem()
        {
            Visible = true;
            Enabled = true;
        }

        public ImageToolbarItem(string text, string id)
            : this(text, id, true)
        {
        }

        public ImageToolbarItem(string text, string id, bool enabled)
        {
            Text = text;
            ID = id;
            Enabled = enabled;
            Visible = true;
        }

        public string Text { get; set; }

        public string ID { get; set; }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }
    }
}
