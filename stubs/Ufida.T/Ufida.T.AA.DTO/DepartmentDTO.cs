// Stand-in for Ufida.T.AA.DTO.DepartmentDTO, which no part holds: written from its callers; a platform DTO (code and name
// from the base).

namespace Ufida.T.AA.DTO
{
    public class DepartmentDTO : Ufida.T.EAP.Domains.DTO
    {
        public object ID { get; set; }
        public bool Disabled { get; set; }
    }
}
