// Stand-in for Ufida.T.SA.DTO.MB.MBState, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO.MB
{
    public class MBState
    {
        public string StateTitle { get; set; }
        public string StateValue { get; set; }
        public List<dynamic> StateContent { get; set; }
    }
}
