// Stand-in for Ufida.T.MP.DTO.TableInfo, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class TableInfo
    {
        public List<TableColumnInfo> Columns { get; set; }
    }
}
