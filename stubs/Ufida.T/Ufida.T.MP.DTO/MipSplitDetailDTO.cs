// Stand-in for Ufida.T.MP.DTO.MipSplitDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MipSplitDetailDTO
    {
        public dynamic Bom { get; set; }
        public Ufida.T.EAP.Domains.EnumItem BomExpandType { get; set; }
        public string Code { get; set; }

        /// <summary>The value of the detail's property of the name; null where it has none.</summary>
        public object GetFieldValue(string p0)
        {
            System.Reflection.PropertyInfo property = GetType().GetProperty(p0);
            return property == null ? null : property.GetValue(this, null);
        }
    }
}
