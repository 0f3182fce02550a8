// Stand-in for Lanmeria.EAP.RWS.Base.Results.RepeaterResult, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class RepeaterResult
    {
        public string Id { get; set; }
        public List<object> DataSource { get; set; }
    }
}
