/*
 * Adds nothing to GrossDemandAlgorithm and only forwards the option to it.
 */
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class MrpEndLevelOnlyGrossDemand : GrossDemandAlgorithm
    {
        public MrpEndLevelOnlyGrossDemand(ITimeAqOption option) : base(option) { }
    }
}
