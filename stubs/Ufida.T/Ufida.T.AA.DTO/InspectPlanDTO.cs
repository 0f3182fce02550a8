// Stand-in for Ufida.T.AA.DTO.InspectPlanDTO, which no part holds: written from its callers.

namespace Ufida.T.AA.DTO
{
    public class InspectPlanDTO
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
