// Stand-in for Ufida.T.EAP.DataStruct.AlterMetaData, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct
{
    public class AlterMetaData
    {
        /// <summary>The modules' options (GetProperty), as MetaDataProcessor reads them.</summary>
        public static AlterMetaData MetaDataProcessor { get; } = new AlterMetaData();

        /// <summary>The module's option of the name (Ufida.T.EAP.Data.MetaDataProcessor); null where none is set.</summary>
        public string GetProperty(string module, string name)
        {
            return Ufida.T.EAP.Data.MetaDataProcessor.GetProperty(module, name);
        }
    }
}
