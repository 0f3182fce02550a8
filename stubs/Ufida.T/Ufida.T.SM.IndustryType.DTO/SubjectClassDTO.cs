// Stand-in for Ufida.T.SM.IndustryType.DTO.SubjectClassDTO: a class of account subjects of an industry.
using System.Collections.Generic;

namespace Ufida.T.SM.IndustryType.DTO
{
    public class SubjectClassDTO : Ufida.T.EAP.Domains.DTO
    {
        public List<SubjectDTO> Subject { get; set; } = new List<SubjectDTO>();
    }
}
