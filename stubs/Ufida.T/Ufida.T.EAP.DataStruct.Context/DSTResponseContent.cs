// Stand-in for Ufida.T.EAP.DataStruct.Context.DSTResponseContent, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class DSTResponseContent
    {
        public bool IsSuccess { get; set; }
        public string ErrorMsg { get; set; }
    }
}
