// Stand-in for Ufida.T.EAP.Aop.FreeItemInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class FreeItemInfo
    {
        public bool beUsed { get; set; }
        public string Title { get; set; }
        public bool AutoAdd { get; set; }
        public string ValueFrom { get; set; }
        public string FieldType { get; set; }
        public int MaxLength { get; set; }
        public string ValueConcrete { get; set; }
        public string EnumName { get; set; }
        public string DynPropertyString { get; set; }
        public object ID { get; set; }
        public string Name { get; set; }
        public bool AllowEdit { get; set; }
    }
}
