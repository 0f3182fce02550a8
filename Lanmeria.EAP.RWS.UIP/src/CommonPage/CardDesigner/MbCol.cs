/*
 * Keeps an ordered list of Text/Value string pairs on top of CollectionBase. Callers look a Value
 * up by its Text, or a Text up by its Value, and get string.Empty when nothing matches. Remove by
 * text drops every matching pair.
 */
using System.Collections.Generic;
using System.Collections;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// 字符串集合类
    /// </summary>
    public struct MbItem
    {

        /// <summary>
        /// Both fields are public and mutable, and neither is checked for null.
        /// </summary>
        public string Text, Value;

        public MbItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

    }

    /// <summary>
    /// The items are boxed MbItem values, so every read goes through an explicit cast.
    /// </summary>
    public class MbCol : System.Collections.CollectionBase
    {
        /// <summary>
        /// 添加字符串
        /// </summary>
        public void Add(string txt, string val)
        {
            List.Add(new MbItem(txt, val));
        }

        public void Add(MbItem mItem)
        {
            List.Add(mItem);
        }

        /// <summary>
        /// 删除字符串
        /// </summary>
        public void Remove(MbItem mItem)
        {
            // Because MbItem is a struct, the item is matched by value equality of its fields, not
            // by reference.
            List.Remove(mItem);
        }

        /// <summary>
        /// 删除字符串
        /// </summary>
        public void Remove(string txt)
        {
            // Walking backwards keeps unvisited indexes stable after RemoveAt, so every pair with
            // this text is removed; for example [A,B,A] with "A" leaves [B].
            for (int i = List.Count - 1; i >= 0; i--)
            {
                MbItem item = (MbItem)List[i];
                if (item.Text == txt)
                {
                    List.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the Text of the first pair whose Value matches. A miss yields string.Empty,
        /// which looks the same as a pair whose Text is empty.
        /// </summary>
        public string GetTextByValue(string value)
        {
            foreach (MbItem item in List)
            {
                if (item.Value == value)
                {
                    return item.Text;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 返回某索引值的字符串
        /// </summary>
        public string this[string txt]
        {
            // This is a read-only lookup keyed by Text that returns the first match's Value, or
            // string.Empty when there is none.
            get
            {
                foreach (MbItem item in List)
                {
                    if (item.Text == txt)
                    {
                        return item.Value;
                    }
                }
                return string.Empty;
            }
        }
    }

}
