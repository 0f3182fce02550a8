// Stand-in for the filter items of Ufida.T.EAP.SearchControl.SimpleSearchControl, which no part holds: the pages read
// them by field name, as a dictionary, and walk them as FilterControls.
using System.Collections.Generic;

namespace Ufida.T.EAP.SearchControl
{
    public class FilterControlCollection : Dictionary<string, dynamic>
    {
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
