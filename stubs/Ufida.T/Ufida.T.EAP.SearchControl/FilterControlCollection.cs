// Stand-in for the filter items of Ufida.T.EAP.SearchControl.SimpleSearchControl, which no part holds: the pages read
// them by field name, as a dictionary (null for a field the search hasn't), and walk them as FilterControls.
using System.Collections.Generic;

namespace Ufida.T.EAP.SearchControl
{
    public class FilterControlCollection : Dictionary<string, dynamic>
    {
        /// <summary>The filter item of the field name; null where the search has none (the pages test a filter's presence so).</summary>
        public new dynamic this[string field]
        {
            get
            {
                dynamic filter;
                return field != null && TryGetValue(field, out filter) ? filter : null;
            }
            set { base[field] = value; }
        }

        /// <summary>The filter items, in the order they were added.</summary>
        public new IEnumerator<Ufida.T.EAP.Aop.FilterControl> GetEnumerator()
        {
            foreach (KeyValuePair<string, dynamic> pair in (IEnumerable<KeyValuePair<string, dynamic>>)this)
            {
                yield return (Ufida.T.EAP.Aop.FilterControl)pair.Value;
            }
        }
    }
}
