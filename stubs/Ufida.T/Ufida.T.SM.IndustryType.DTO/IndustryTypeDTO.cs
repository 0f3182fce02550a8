// Stand-in for Ufida.T.SM.IndustryType.DTO.IndustryTypeDTO: an industry (trade kind), its subject classes and coding step length.
using System.Collections.Generic;

namespace Ufida.T.SM.IndustryType.DTO
{
    public class IndustryTypeDTO : Ufida.T.EAP.Domains.DTO
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string StepLength { get; set; }

        public List<SubjectClassDTO> SubjectClass { get; set; } = new List<SubjectClassDTO>();
    }
}
