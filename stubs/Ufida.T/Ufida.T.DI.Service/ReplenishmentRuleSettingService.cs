// Stand-in for the replenishment rule settings (IReplenishmentRuleSetting): the rules set for stores' (409) and
// customers' (410) inventories or inventory classes are di_rraruleset_store's and di_rraruleset_customer's rows; a
// condition is the caller's own, run as given.
using System;
using System.Collections.Generic;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Dal;

namespace Ufida.T.DI.Service
{
    public class ReplenishmentRuleSettingService : IReplenishmentRuleSetting
    {
        private static string Table(Ufida.T.EAP.Domains.EnumItem settingType)
        {
            return settingType != null && settingType.EnumId == "410" ? "di_rraruleset_customer" : "di_rraruleset_store";
        }

        /// <summary>Deletes the settings of the condition.</summary>
        public void Delete(string where, Ufida.T.EAP.Domains.EnumItem settingType)
        {
            DBSessionFactory.getDBSession().findTable("delete from " + Table(settingType) + " where " + where + " returning id");
        }

        /// <summary>Gives the settings of the condition the rule (setupItem's ID); how many were changed.</summary>
        public int BatchUpdate(string filterStr, Ufida.T.EAP.Domains.EnumItem setupItem, string p2)
        {
            string table = Table(setupItem);
            string column = table == "di_rraruleset_customer" ? "CustomerReplenishmentRule" : "StoreReplenishmentRule";
            return DBSessionFactory.getDBSession().findTable("update " + table + " set " + column + " = @rule where " + filterStr + " returning id",
                new Dictionary<string, object> { { "@rule", setupItem.Id } }).Count;
        }
    }
}
