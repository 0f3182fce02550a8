// Stand-in for Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition.FuncDefinitionDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition
{
    public class FuncDefinitionDTO
    {
        public dynamic Name { get; set; }
        public dynamic Code { get; set; }
        public dynamic Description { get; set; }
        public dynamic Format { get; set; }
        public dynamic Function { get; set; }
        public dynamic Demo { get; set; }
        public bool IsVisible { get; set; }
        public dynamic ReferenceUrl { get; set; }
    }
}
