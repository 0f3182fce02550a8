// Stand-in for Ufida.T.EAP.DataStruct.AlterMetaData, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct
{
    public class AlterMetaData
    {
        public static dynamic MetaDataProcessor { get; set; }
    }
}
