// Stand-in for Ufida.T.AA.DTO.InspectProjectDTO, which no part holds: written from its callers (an inspection project of
// the archive AA_InspectProject).
using System;

namespace Ufida.T.AA.DTO
{
    public class InspectProjectDTO
    {
        public dynamic ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
