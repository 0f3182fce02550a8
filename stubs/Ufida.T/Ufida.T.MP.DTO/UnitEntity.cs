// Stand-in for Ufida.T.MP.DTO.UnitEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class UnitEntity
    {
        public dynamic ID { get; set; }
        public dynamic Name { get; set; }
        public dynamic IsMainUnit { get; set; }
        public dynamic ChangeType { get; set; }
        public dynamic ChangeType1 { get; set; }
        public dynamic ChangeRate { get; set; }
        public dynamic IsSingleUnit { get; set; }
    }
}
