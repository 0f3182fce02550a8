// Stand-in for Ufida.T.AA.DTO.InspectProjectDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class InspectProjectDTO
    {
        public dynamic ID { get; set; }
    }
}
