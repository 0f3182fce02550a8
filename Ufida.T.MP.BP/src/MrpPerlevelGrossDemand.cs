/*
 * Adds nothing to GrossDemandAlgorithm and only forwards the option to it.
 */
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class MrpPerlevelGrossDemand : GrossDemandAlgorithm
    {
        public MrpPerlevelGrossDemand(ITimeAqOption option) : base(option) { }
    }
}
