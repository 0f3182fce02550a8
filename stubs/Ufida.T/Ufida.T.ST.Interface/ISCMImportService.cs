// Stand-in for Ufida.T.ST.Interface.ISCMImportService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface ISCMImportService
    {
        void CheckExternalCodeRepeat(object externalCode, object saleDeliveryDTO, Dictionary<string, string> mapDtoProps);
    }
}
