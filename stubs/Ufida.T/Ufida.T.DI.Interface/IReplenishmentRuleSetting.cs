// Stand-in for Ufida.T.DI.Interface.IReplenishmentRuleSetting, which no part holds: written from its callers.
using System;

namespace Ufida.T.DI.Interface
{
    public interface IReplenishmentRuleSetting
    {
        void Delete(string where, Ufida.T.EAP.Domains.EnumItem settingType);

        int BatchUpdate(string filterStr, Ufida.T.EAP.Domains.EnumItem setupItem, string p2);
    }
}
