// Stand-in for Ufida.T.SCM.Base.MRPLiveVariableDAO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class MRPLiveVariableDAO
    {
        public void SetOpeationSkuSortNo(Ufida.T.MP.BP.OpeationSku osku)
        {
            throw new NotImplementedException();
        }

        public void SetLiveAvailableQuantity(Ufida.T.MP.DTO.Sku sku, decimal? lastLiveAvailableQuantity)
        {
            throw new NotImplementedException();
        }

        public void ClearLiveAvailableQuantity()
        {
            throw new NotImplementedException();
        }

        public void ClearSkuLiveSortNo()
        {
            throw new NotImplementedException();
        }

        public void SetOpeationSkuOpeningQuantityByLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku substitute)
        {
            throw new NotImplementedException();
        }

        public void SetOpeationSkuLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku substitute, int p1)
        {
            throw new NotImplementedException();
        }

        public void SetOpeationSkuLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku osku, decimal p1)
        {
            throw new NotImplementedException();
        }

        public void SetOpeationSkuLiveAvailableQuantity(Ufida.T.MP.BP.OpeationSku osku, decimal? p1)
        {
            throw new NotImplementedException();
        }
    }
}
