// Stand-in for Ufida.T.AA.DTO.DepartmentDTO, which no part holds: written from its callers.

namespace Ufida.T.AA.DTO
{
    public class DepartmentDTO
    {
        public object ID { get; set; }
        public bool Disabled { get; set; }
    }
}
