// Stand-in for the asset module's asset class service (IAssetClassService), which no part holds: the asset classes are
// kept in memory (no class is entered here, so the list starts empty, and each class kept is displayed); FindList
// answers them in the order of their asset type's code. The fields and the OQL condition are not evaluated.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.FI.DTO;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class AssetClassService : IAssetClassService
    {
        private readonly List<AssetClassDTO> classes = new List<AssetClassDTO>();

        public IList FindList(string p0, string p1)
        {
            lock (classes)
            {
                return new ArrayList(classes.OrderBy(c => c.AssetProp == null ? string.Empty : (string)System.Convert.ToString(c.AssetProp.Code), System.StringComparer.Ordinal).ToList());
            }
        }
    }
}
