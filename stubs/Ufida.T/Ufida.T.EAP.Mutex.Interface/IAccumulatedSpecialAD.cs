// Stand-in for Ufida.T.EAP.Mutex.Interface.IAccumulatedSpecialAD, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Mutex.Interface
{
    public interface IAccumulatedSpecialAD
    {
        void MetaConvertMethod(object metaData, string serverExcelFullName, string templateFullName);

        void HideMetaColumns(object metaData);
    }
}
