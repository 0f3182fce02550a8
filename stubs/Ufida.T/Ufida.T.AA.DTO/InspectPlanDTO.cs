// Stand-in for Ufida.T.AA.DTO.InspectPlanDTO, which no part holds: written from its callers.

namespace Ufida.T.AA.DTO
{
    public class InspectPlanDTO
    {
    }
}
