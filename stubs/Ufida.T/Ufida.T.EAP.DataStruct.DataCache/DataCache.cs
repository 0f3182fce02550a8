// Stand-in for Ufida.T.EAP.DataStruct.DataCache.DataCache, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.DataCache
{
    public class DataCache
    {
        /// <summary>The drop-down grids' column sets, by "dropdowngrid_" and the DTO's name in lower case.</summary>
        public static class DropDownColumnSetCache
        {
            public static readonly System.Collections.Generic.Dictionary<string, string> RefDropDownColumns = new System.Collections.Generic.Dictionary<string, string>();
            public static readonly System.Collections.Generic.Dictionary<string, string> RefDropDownMatchModes = new System.Collections.Generic.Dictionary<string, string>();
            public static readonly System.Collections.Generic.Dictionary<string, string> RefSortFields = new System.Collections.Generic.Dictionary<string, string>();
        }
    }
}
