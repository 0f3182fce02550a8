// Stand-in for Ufida.T.EAP.Interface.IPriceHelper<T1,T2>, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IPriceHelper<T1, T2>
    {
        void GetPriceFromPriceSetting(List<T1> canLaborDetailDTOs, string p1, ref IList<T2> labourPriceSettingDTOs, ref string errorCode);
    }
}
