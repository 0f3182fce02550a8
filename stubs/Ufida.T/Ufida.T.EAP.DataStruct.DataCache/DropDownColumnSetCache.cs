// Stand-in for Ufida.T.EAP.DataStruct.DataCache.DropDownColumnSetCache, which no part holds: the reference drop-down
// grids' cached columns, which a page clears where the functions in use change.
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.DataCache
{
    public static class DropDownColumnSetCache
    {
        public static readonly Dictionary<string, string> dicCacheRefDropDownGridColumns = new Dictionary<string, string>();
    }
}
