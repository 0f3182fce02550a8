// Stand-in for Ufida.T.EAP.DataStruct.Private.Context.aj<T>, which no part holds: written from its callers. The one
// caller (FunctionEnabledOptions.ButtonCall_Click) hands it the controls' operations as its page result's data; it
// keeps them under the name that the caller gives them.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Private.Context
{
    public class aj<T>
    {
        public aj()
        {
        }

        public aj(Dictionary<string, object> controlOperation)
        {
            this.controlOperation = controlOperation;
        }

        /// <summary>The controls' operations (control id to what is set on it).</summary>
        public Dictionary<string, object> controlOperation { get; }
    }
}
