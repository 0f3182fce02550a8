// Stand-in for Ufida.T.MP.DTO.TableColumnInfo, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class TableColumnInfo
    {
        public List<dynamic> Name { get; set; }
        public bool ShowSysField { get; set; }
        public string FieldName { get; set; }
    }
}
