/*
 * Keeps an ordered list of text/value pairs and looks them up in either direction. Each lookup
 * returns the first match in insertion order, and an empty string when nothing matches.
 */
using System.Collections;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    public struct SumItem
    {
        public string Text;
        public string Value;

        public SumItem(string text, string value)
        {
            Text = text;
            Value = value;
        }
    }

    public class CollSum : CollectionBase
    {
        public void Add(string txt, string val)
        {
            List.Add(new SumItem(txt, val));
        }

        public void Add(SumItem sItem)
        {
            List.Add(sItem);
        }

        /// <summary>
        /// Removes only the first stored pair whose Text and Value both equal the argument's, since
        /// struct equality compares fields.
        /// </summary>
        public void Remove(SumItem sItem)
        {
            List.Remove(sItem);
        }

        public void Remove(string txt)
        {
            // Walks backward so that RemoveAt does not shift items not yet visited, which lets
            // every pair with this text be removed in one pass.
            for (int i = List.Count - 1; i >= 0; i--)
            {
                SumItem o = (SumItem)List[i];
                if (o.Text == txt)
                    List.RemoveAt(i);
            }
        }

        public string GetTextByValue(string value)
        {
            foreach (SumItem o in List)
            {
                if (o.Value == value)
                    return o.Text;
            }
            return string.Empty;
        }

        public string this[string txt]
        {
            get
            {
                foreach (SumItem o in List)
                {
                    if (o.Text == txt)
                        return o.Value;
                }
                return string.Empty;
            }
        }
    }

}
