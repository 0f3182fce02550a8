// Stand-in for the sales business entities (the BE that each sales BP hands its voucher to): keeps the vouchers in
// memory, by their type and ID, through NewDTOPersister; there is no database mapping of the vouchers here.
using System;
using Ufida.T.EAP.Domains;

namespace Ufida.T.SA.BE
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class VoucherBE<T>
    {
        private static long lastId = DateTime.UtcNow.Ticks / 10000000 % 1000000 * 1000;

        private readonly NewDTOPersister persister = new NewDTOPersister();

        /// <summary>Saves a new voucher, unaudited, with a new ID where it has none.</summary>
        public void Create(T dto)
        {
            DTO voucher = dto as DTO;
            NewDTOPersister.SetValue(dto, "VoucherState", Ufida.T.SA.DTO.VoucherState.Unaudit);
            if (voucher.ID == null || Convert.ToString(voucher.ID) == string.Empty)
            {
                voucher.ID = System.Threading.Interlocked.Increment(ref lastId);
            }
            persister.SaveMultilayer(dto);
        }

        /// <summary>Saves the voucher of the changed line (its head, named after the voucher).</summary>
        public void UpdateBack(object detail)
        {
            object head = detail is T ? detail : NewDTOPersister.GetValue(detail, typeof(T).Name.Replace("DTO", string.Empty));
            persister.SaveMultilayer(head);
        }

        /// <summary>Which free items a voucher must fill: the free item settings are not here, so none.</summary>
        public void SetFreeItemMustInput(T dto)
        {
        }

        /// <summary>Saves the changed voucher in place of the saved one.</summary>
        public void Update(T dto)
        {
            persister.SaveMultilayer(dto);
        }

        /// <summary>Saves the voucher, audited: in effect.</summary>
        public void Audit(T dto)
        {
            NewDTOPersister.SetValue(dto, "VoucherState", Ufida.T.SA.DTO.VoucherState.Effective);
            persister.SaveMultilayer(dto);
        }

        /// <summary>Saves the voucher whose audit is undone: unaudited again.</summary>
        public void Unaudit(T dto)
        {
            NewDTOPersister.SetValue(dto, "VoucherState", Ufida.T.SA.DTO.VoucherState.Unaudit);
            persister.SaveMultilayer(dto);
        }

        /// <summary>Marks the saved voucher of the ID as having its credit recorded (any value but DoNotRecordCredit) or not.</summary>
        public void UpdateHasRecordCreditValue(int id, Ufida.T.SCM.Base.SCMOption.HasRecordCredit hasRecordCredit)
        {
            T saved = FindById(id);
            if (saved != null)
            {
                NewDTOPersister.SetValue(saved, "HasRecordCredit", hasRecordCredit != Ufida.T.SCM.Base.SCMOption.HasRecordCredit.DoNotRecordCredit);
            }
        }

        /// <summary>Removes the voucher.</summary>
        public void Delete(T dto)
        {
            NewDTOPersister.Remove(dto);
        }

        /// <summary>The saved voucher of the ID, or null.</summary>
        public T FindById(object id)
        {
            return (T)persister.SearchByID(Activator.CreateInstance(typeof(T)), id, null);
        }

        /// <summary>The saved vouchers that meet the where: terms `Voucher.Field = 'value'` joined by `and` (no OQL engine is here).</summary>
        public System.Collections.IList FindList(string where)
        {
            string[] terms = System.Text.RegularExpressions.Regex.Split((where ?? string.Empty).Trim(), @"\s+and\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Collections.ArrayList found = new System.Collections.ArrayList();
            foreach (System.Data.DataRow row in persister.SearchTable(Activator.CreateInstance(typeof(T)), null).DataTable.Rows)
            {
                if (Array.TrueForAll(terms, term => Meets(row["DTO"], term)))
                {
                    found.Add(row["DTO"]);
                }
            }
            return found;
        }

        private static bool Meets(object dto, string term)
        {
            if (term.Trim().Length == 0)
            {
                return true;
            }
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(term.Trim(), @"^(?:\w+\.)*(\w+)\s*=\s*'((?:[^']|'')*)'$");
            if (!m.Success)
            {
                throw new NotSupportedException("No OQL engine here: " + term);
            }
            return Convert.ToString(NewDTOPersister.GetValue(dto, m.Groups[1].Value)) == m.Groups[2].Value.Replace("''", "'");
        }

        /// <summary>The saved voucher of the code, or null.</summary>
        public T FindByCode(string code)
        {
            foreach (System.Data.DataRow row in persister.SearchTable(Activator.CreateInstance(typeof(T)), null).DataTable.Rows)
            {
                if (Convert.ToString(((DTO)row["DTO"]).Code) == code)
                {
                    return (T)row["DTO"];
                }
            }
            return default(T);
        }
    }
}
