// Stand-in for Ufida.T.EAP.DataStruct.Private.Context.ak<T1,T2>, which no part holds: written from its callers. The
// caller (FunctionEnabledOptions' valuation-period lists) hands it a period list's items and whether the list is enabled,
// as the answer of its [AjaxMethod]; it keeps them under the names that the caller gives them.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Private.Context
{
    public class ak<T1, T2>
    {
        public ak()
        {
        }

        public ak(Dictionary<string, string> collection, bool enabled)
        {
            this.collection = collection;
            this.enabled = enabled;
        }

        /// <summary>The list's items (text to value).</summary>
        public Dictionary<string, string> collection { get; }

        /// <summary>Whether the list can be chosen from.</summary>
        public bool enabled { get; }
    }
}
