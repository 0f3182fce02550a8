// Stand-in for Ufida.T.DI.DTO.RRA.RRAGeneratePORuleDTO, which no part holds: written from its callers. The rule by which
// replenishment generates purchase orders: how its lines are merged into orders (an item of RRAMergeRule, by its ID).

namespace Ufida.T.DI.DTO.RRA
{
    public class RRAGeneratePORuleDTO : Ufida.T.EAP.Domains.DTO
    {
        public string MergeRule { get; set; }
    }
}
