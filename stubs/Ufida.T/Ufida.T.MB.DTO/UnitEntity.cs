// Stand-in for Ufida.T.MB.DTO.UnitEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.MB.DTO
{
    public class UnitEntity
    {
        public dynamic ID { get; set; }
        public object Name { get; set; }
        public dynamic ChangeRate { get; set; }
        public dynamic ChangeType { get; set; }
        public dynamic ChangeType1 { get; set; }
        public bool IsMainUnit { get; set; }

        public dynamic IsSingleUnit { get; set; }
    }
}
