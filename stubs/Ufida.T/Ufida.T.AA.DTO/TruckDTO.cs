// Stand-in for Ufida.T.AA.DTO.TruckDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class TruckDTO
    {
        public bool Disabled { get; set; }
        public object IdPerson { get; set; }
        public string Name { get; set; }
        public dynamic ID { get; set; }
    }
}
