// Stand-in for Ufida.T.DI.DTO.RRA.RRAGeneratePORuleDTO, which no part holds: written from its callers.

namespace Ufida.T.DI.DTO.RRA
{
    public class RRAGeneratePORuleDTO
    {
    }
}
