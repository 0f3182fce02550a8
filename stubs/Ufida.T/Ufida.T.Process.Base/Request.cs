// Stand-in for Ufida.T.Process.Base.Request, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.Process.Base
{
    public class Request
    {
        public Dictionary<string, object> Param { get; set; } = new Dictionary<string, object>();
    }
}
