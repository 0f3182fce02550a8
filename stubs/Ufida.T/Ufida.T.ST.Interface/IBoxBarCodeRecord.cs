// Stand-in for Ufida.T.ST.Interface.IBoxBarCodeRecord, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.Interface
{
    public interface IBoxBarCodeRecord
    {
        void DoBoxBarCodeRecord(object saleDeliveryDTO);

        void UnDoBoxBarCodeRecord(object saleDeliveryDTO);
    }
}
