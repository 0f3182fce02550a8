// Stand-in for Ufida.T.EAP.Domains.NewDTOPersister, which no part holds: keeps the vouchers that db/schema.sql has
// tables for in PostgreSQL (VoucherStore), other DTOs in memory, by their type and ID. A search or count of a kept
// voucher or of its lines runs its OQL (OqlQuery); of other DTOs, a table search answers every DTO of the type asked
// for, whatever its where, and a count takes a where of `Field = 'value'` terms joined by `and` (and `1=1`).
using System;
using System.Linq;

namespace Ufida.T.EAP.Domains
{
    public class NewDTOPersister : Ufida.T.SA.DTO.DTOPersister
    {
        private static readonly System.Collections.Generic.List<object> saved = new System.Collections.Generic.List<object>();

        /// <summary>The rows that the OQL engine runs over for p0's type (a kept voucher's or its lines'), or null.</summary>
        private static System.Collections.Generic.List<object[]> Rows(object p0)
        {
            return VoucherStore.Rows(p0.GetType());
        }

        /// <summary>The columns that the command selects of the DTOs of p0's type that meet its where; for a DTO that isn't
        /// kept in the database, a table of the saved DTOs of the type: their ID and the DTO itself.</summary>
        public Ufida.T.EAP.Data.UFTable SearchTable(object p0, OqlCommand oc)
        {
            System.Collections.Generic.List<object[]> rows = Rows(p0);
            if (rows != null)
            {
                return new OqlQuery(oc == null ? null : oc.SelectOql, oc == null ? null : oc.WhereOql, oc != null && oc.Distinct).Table(rows);
            }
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

        /// <summary>The DTOs of p0's type (kept vouchers or their lines, else an archive's rows: VoucherStore.ArchiveRows)
        /// that meet the command's where, in its order.</summary>
        public System.Collections.IList Search(object p0, OqlCommand command)
        {
            System.Collections.Generic.List<object[]> rows = Rows(p0) ?? VoucherStore.ArchiveRows(p0.GetType());
            if (rows == null)
            {
                throw new NotSupportedException("No OQL engine here for " + p0.GetType().Name);
            }
            var found = new System.Collections.ArrayList();
            foreach (object[] row in new OqlQuery(null, command == null ? null : command.WhereOql).Filter(rows))
            {
                found.Add(row[0]);
            }
            return found;
        }

        /// <summary>Saves the changed DTO in place of the saved one.</summary>
        public void Update(object praVoucher)
        {
            SaveMultilayer(praVoucher);
        }

        /// <summary>The saved DTO of p0's type and the ID (a kept voucher, a kept voucher's line, an archive's row), or null.</summary>
        public object SearchByID(object p0, object id, OqlCommand command)
        {
            if (VoucherStore.Keeps(p0.GetType()))
            {
                return VoucherStore.Find(p0.GetType(), id);
            }
            object found;
            lock (saved)
            {
                found = saved.Find(d => d.GetType() == p0.GetType() && Convert.ToString(GetValue(d, "ID")) == Convert.ToString(id));
            }
            // A kept voucher's line (or a line's material), or an archive's row, of the ID.
            System.Collections.Generic.List<object[]> rows = found == null ? Rows(p0) ?? VoucherStore.ArchiveRows(p0.GetType()) : null;
            return rows == null ? found : rows.Select(r => r[0]).FirstOrDefault(d => Convert.ToString(GetValue(d, "ID")) == Convert.ToString(id));
        }

        public object SearchByID(Ufida.T.MP.DTO.MRPSuggestionDTO suggestion, object id, OqlCommand oqlCommand, bool p3)
        {
            throw new NotImplementedException();
        }

        /// <summary>How many saved DTOs of p0's type meet the condition.</summary>
        public int GetCount(object p0, string condition)
        {
            System.Collections.Generic.List<object[]> rows = Rows(p0);
            if (rows != null)
            {
                return new OqlQuery(null, condition).Filter(rows).Count;
            }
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
            if (VoucherStore.Keeps(dto.GetType()))
            {
                VoucherStore.Delete(dto.GetType(), GetValue(dto, "ID"));
                return;
            }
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

        /// <summary>Saves the DTO, in place of the saved one of its type and ID (a kept voucher's line: in its voucher).</summary>
        public void SaveMultilayer(object dto)
        {
            if (VoucherStore.Keeps(dto.GetType()))
            {
                VoucherStore.Save(dto);
                return;
            }
            if (VoucherStore.SaveLine(dto))
            {
                return;
            }
            lock (saved)
            {
                saved.RemoveAll(d => d.GetType() == dto.GetType() && Convert.ToString(GetValue(d, "ID")) == Convert.ToString(GetValue(dto, "ID")));
                saved.Add(dto);
            }
        }

        /// <summary>The page (from 1) of the table that the command selects.</summary>
        public Ufida.T.EAP.Data.UFTable SearchTablePage(int currentPage, int pageSize, Ufida.T.SA.DTO.SaleOrderDTO p2, OqlCommand p3)
        {
            return OqlQuery.Page(SearchTable(p2, p3), currentPage, pageSize);
        }

        /// <summary>Saves the instalment plan (SA_SaleOrderInstallmentPlan).</summary>
        public void SaveDto(Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO dto)
        {
            SaveMultilayer(dto);
        }

        public void Delete(Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO dto)
        {
            Remove(dto);
        }

        public void Create(Ufida.T.SA.DTO.IntelligentRecDetailDTO recDTO)
        {
            throw new NotImplementedException();
        }
    }
}
