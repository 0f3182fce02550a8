// Stand-in for Ufida.T.EAP.Domains.NewDTOPersister, which no part holds: keeps the DTOs saved through it in memory, by
// their type and ID. There is no OQL engine: a table search answers every DTO of the type asked for, whatever its where;
// a count takes a where of `Field = 'value'` terms joined by `and` (and `1=1`), and refuses any other.
using System;

namespace Ufida.T.EAP.Domains
{
    public class NewDTOPersister : Ufida.T.SA.DTO.DTOPersister
    {
        private static readonly System.Collections.Generic.List<object> saved = new System.Collections.Generic.List<object>();

        /// <summary>A table of the saved DTOs of p0's type: their ID and the DTO itself.</summary>
        public Ufida.T.EAP.Data.UFTable SearchTable(object p0, OqlCommand oc)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("ID");
            table.Columns.Add("DTO", typeof(object));
            lock (saved)
            {
                foreach (object dto in saved)
                {
                    if (dto.GetType() == p0.GetType())
                    {
                        table.Rows.Add(Convert.ToString(((dynamic)dto).ID), dto);
                    }
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        public System.Collections.IList Search(object p0, OqlCommand command)
        {
            throw new NotImplementedException();
        }

        /// <summary>Saves the changed DTO in place of the saved one.</summary>
        public void Update(object praVoucher)
        {
            SaveMultilayer(praVoucher);
        }

        /// <summary>The saved DTO of p0's type and the ID, or null.</summary>
        public object SearchByID(object p0, object id, OqlCommand command)
        {
            lock (saved)
            {
                return saved.Find(d => d.GetType() == p0.GetType() && Convert.ToString(GetValue(d, "ID")) == Convert.ToString(id));
            }
        }

        public object SearchByID(Ufida.T.MP.DTO.MRPSuggestionDTO suggestion, object id, OqlCommand oqlCommand, bool p3)
        {
            throw new NotImplementedException();
        }

        /// <summary>How many saved DTOs of p0's type meet the condition.</summary>
        public int GetCount(object p0, string condition)
        {
            string[] terms = System.Text.RegularExpressions.Regex.Split(condition.Trim(), @"\s+and\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            lock (saved)
            {
                return saved.FindAll(d => d.GetType() == p0.GetType() && Array.TrueForAll(terms, t => Meets(d, t))).Count;
            }
        }

        private static bool Meets(object dto, string term)
        {
            term = term.Trim();
            if (term.Length == 0 || System.Text.RegularExpressions.Regex.IsMatch(term, @"^1\s*=\s*1$"))
            {
                return true;
            }
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(term, @"^(?:\w+\.)*(\w+)\s*=\s*'([^']*)'$");
            if (!m.Success)
            {
                throw new NotSupportedException("No OQL engine here: " + term);
            }
            return Convert.ToString(GetValue(dto, m.Groups[1].Value)) == m.Groups[2].Value;
        }

        internal static void Remove(object dto)
        {
            lock (saved)
            {
                saved.RemoveAll(d => d.GetType() == dto.GetType() && Convert.ToString(GetValue(d, "ID")) == Convert.ToString(GetValue(dto, "ID")));
            }
        }

        internal static object GetValue(object dto, string name)
        {
            System.Reflection.PropertyInfo property = Property(dto, name);
            return property != null ? property.GetValue(dto, null) : null;
        }

        /// <summary>Sets the DTO's property of the name where it has one that takes the value.</summary>
        internal static void SetValue(object dto, string name, object value)
        {
            System.Reflection.PropertyInfo property = Property(dto, name);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !type.IsInstanceOfType(value) && value is IConvertible)
            {
                value = Convert.ChangeType(value, type);
            }
            property.SetValue(dto, value, null);
        }

        private static System.Reflection.PropertyInfo Property(object dto, string name)
        {
            // The most derived property of the name: a DTO may hide its base's ID.
            foreach (System.Reflection.PropertyInfo p in dto.GetType().GetProperties())
            {
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>Saves the DTO, in place of the saved one of its type and ID.</summary>
        public void SaveMultilayer(object dto)
        {
            lock (saved)
            {
                saved.RemoveAll(d => d.GetType() == dto.GetType() && Convert.ToString(GetValue(d, "ID")) == Convert.ToString(GetValue(dto, "ID")));
                saved.Add(dto);
            }
        }

        public Ufida.T.EAP.Data.UFTable SearchTablePage(int currentPage, int pageSize, Ufida.T.SA.DTO.SaleOrderDTO p2, OqlCommand p3)
        {
            throw new NotImplementedException();
        }

        public void SaveDto(Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO dto)
        {
            throw new NotImplementedException();
        }

        public void Delete(Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO dto)
        {
            throw new NotImplementedException();
        }

        public void Create(Ufida.T.SA.DTO.IntelligentRecDetailDTO recDTO)
        {
            throw new NotImplementedException();
        }
    }
}
