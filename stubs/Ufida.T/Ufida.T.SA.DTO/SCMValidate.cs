// Stand-in for Ufida.T.SA.DTO.SCMValidate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMValidate
    {
        public static Ufida.T.SCM.Base.Algorithm.AlgorithmHelper<Ufida.T.EAP.Domains.DTO> GetAlgorithmHelper(Ufida.T.EAP.Domains.DTO voucherDTO, string voucherType, bool isInTax)
        {
            throw new NotImplementedException();
        }

        public static bool ObjectIsnullOrEmpty(object idsourceVoucherType)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.SCM.Base.Algorithm.AlgorithmHelper<Ufida.T.EAP.Domains.DTO> GetAlgorithmHelper(SaleDeliveryDTO headSaleVoucher, string p1, bool p2, object p3)
        {
            throw new NotImplementedException();
        }

        /// <summary>Refuses a unit that isn't one of the inventory's: no unit groups are kept here, so every unit passes.</summary>
        public static void ValidateInventoryUnitError(object inventory, object unit, object unit2)
        {
        }

        /// <summary>The rows that repeat the values of the properties (paths such as "Process.ID", split by the
        /// separator): by those values, the aliases' values of the first such row and the rows' numbers (from 1).</summary>
        public static System.Collections.Generic.Dictionary<string, string[]> ValidateRepeatItems(System.Collections.Generic.IList<Ufida.T.EAP.Domains.DTO> items, string propertyName, string propertyAlias, char separator)
        {
            var rows = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>>();
            var aliases = new System.Collections.Generic.Dictionary<string, string>();
            for (int row = 0; row < items.Count; row++)
            {
                string key = Values(items[row], propertyName, separator);
                if (!rows.ContainsKey(key))
                {
                    rows[key] = new System.Collections.Generic.List<int>();
                    aliases[key] = Values(items[row], propertyAlias, separator);
                }
                rows[key].Add(row + 1);
            }
            var result = new System.Collections.Generic.Dictionary<string, string[]>();
            foreach (var pair in rows)
            {
                if (pair.Value.Count > 1)
                {
                    result[pair.Key] = new[] { aliases[pair.Key], string.Join(",", pair.Value) };
                }
            }
            return result;
        }

        private static string Values(object item, string paths, char separator)
        {
            var values = new System.Collections.Generic.List<string>();
            foreach (string path in paths.Split(separator))
            {
                object value = item;
                foreach (string name in path.Trim().Split('.'))
                {
                    value = value == null ? null : Ufida.T.EAP.Domains.NewDTOPersister.GetValue(value, name);
                }
                values.Add(Convert.ToString(value));
            }
            return string.Join(",", values);
        }
    }
}
