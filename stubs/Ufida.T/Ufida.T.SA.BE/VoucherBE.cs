// Stand-in for the sales business entities (the BE that each sales BP hands its voucher to): keeps the vouchers through
// NewDTOPersister, in their tables (SA_SaleOrder, SA_SaleDelivery, SA_SaleInvoice and their _b), and finds them and
// their lines with OQL (OqlQuery).
using System;
using System.Collections;
using System.Linq;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;

namespace Ufida.T.SA.BE
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class VoucherBE<T>
    {
        private readonly NewDTOPersister persister = new NewDTOPersister();

        /// <summary>Saves a new voucher, unaudited; it and its lines get an ID where they have none.</summary>
        public void Create(T dto)
        {
            NewDTOPersister.SetValue(dto, "VoucherState", Ufida.T.SA.DTO.VoucherState.Unaudit);
            persister.SaveMultilayer(dto);
        }

        /// <summary>Saves the changed line into its saved voucher (its other lines as saved), or the changed voucher itself.</summary>
        public void UpdateBack(object detail)
        {
            persister.SaveMultilayer(detail);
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

        /// <summary>Saves the voucher, audited: in effect, in the name of the signed-in user.</summary>
        public void Audit(T dto)
        {
            Ufida.T.EAP.DataStruct.Context.UserInfo user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            NewDTOPersister.SetValue(dto, "Auditor", user != null ? user.UserName : null);
            NewDTOPersister.SetValue(dto, "AuditorId", user != null ? user.UserID : null);
            NewDTOPersister.SetValue(dto, "VoucherState", Ufida.T.SA.DTO.VoucherState.Effective);
            persister.SaveMultilayer(dto);
        }

        /// <summary>Saves the voucher whose audit is undone: unaudited again.</summary>
        public void Unaudit(T dto)
        {
            NewDTOPersister.SetValue(dto, "Auditor", null);
            NewDTOPersister.SetValue(dto, "AuditorId", null);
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
                persister.SaveMultilayer(saved);
            }
        }

        /// <summary>Saves the voucher closed, each of its lines closed.</summary>
        public void Close(T dto)
        {
            SaveState(dto, Ufida.T.SA.DTO.VoucherState.Closed, true);
        }

        /// <summary>Saves the closed voucher open again (in effect, audited), each of its lines open.</summary>
        public void Open(T dto)
        {
            SaveState(dto, Ufida.T.SA.DTO.VoucherState.Effective, false);
        }

        private void SaveState(T dto, object state, bool closed)
        {
            NewDTOPersister.SetValue(dto, "VoucherState", state);
            foreach (object line in ((Ufida.T.SCM.DTO.SCMVoucherBaseDTO)(object)dto).GetDetails())
            {
                NewDTOPersister.SetValue(line, "IsClose", closed);
            }
            persister.SaveMultilayer(dto);
        }

        /// <summary>A new voucher of the voucher's fields and lines: no ID or code, unaudited, its lines new and open.</summary>
        public T Copy(T dto)
        {
            var copy = (T)((DTO)(object)dto).Clone();
            foreach (object item in new object[] { copy }.Concat(((Ufida.T.SCM.DTO.SCMVoucherBaseDTO)(object)copy).GetDetails().Cast<object>()))
            {
                NewDTOPersister.SetValue(item, "ID", null);
                NewDTOPersister.SetValue(item, "Ts", null);
                NewDTOPersister.SetValue(item, "IsClose", false);
            }
            foreach (string field in new[] { "Code", "Auditor", "AuditorId" })
            {
                NewDTOPersister.SetValue(copy, field, null);
            }
            NewDTOPersister.SetValue(copy, "VoucherState", Ufida.T.SA.DTO.VoucherState.Unaudit);
            return copy;
        }

        /// <summary>Whether a delivery must come from a sale order: no account option kept here asks it, so any may.</summary>
        public void MustHasSourceOrder(T dto)
        {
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

        /// <summary>The saved vouchers that meet the OQL where.</summary>
        public IList FindList(string where)
        {
            return FindList(null, where);
        }

        /// <summary>The saved vouchers that meet the OQL where (whole: the fields are not narrowed).</summary>
        public IList FindList(string selectedFields, string where)
        {
            return persister.Search(Activator.CreateInstance(typeof(T)), new OqlCommand { WhereOql = where });
        }

        /// <summary>The saved voucher of the code, or null.</summary>
        public T FindByCode(string code)
        {
            return FindByCode(code, null);
        }

        /// <summary>The saved voucher of the code with its lines, or null (whole: the fields are not narrowed).</summary>
        public T FindByCode(string code, string selectFields)
        {
            return FindList(typeof(T).Name + ".Code = '" + (code ?? string.Empty).Replace("'", "''") + "'").Cast<T>().FirstOrDefault();
        }

        /// <summary>The fields of the saved vouchers that meet the OQL where.</summary>
        public UFTable FindTable(string fields, string where)
        {
            return persister.SearchTable(Activator.CreateInstance(typeof(T)), new OqlCommand { SelectOql = fields, WhereOql = where });
        }

        /// <summary>The fields of the saved vouchers' lines that meet the OQL where (a field of the voucher by its name: SaleOrder.Code).</summary>
        public UFTable FindDetailTable(string fields, string where)
        {
            return persister.SearchTable(Line(), new OqlCommand { SelectOql = fields, WhereOql = where });
        }

        /// <summary>The saved vouchers' lines that meet the OQL where.</summary>
        public IList FindDetailList(string fields, string where)
        {
            return persister.Search(Line(), new OqlCommand { WhereOql = where });
        }

        /// <summary>A page (from 1) of the fields of the saved vouchers that meet the OQL where, and how many there are.</summary>
        public UFTable FindPage(out int totalCount, out int totalPage, string where, int currentPage, int pageSize, string fields, string aggregateFields)
        {
            return OqlQuery.Page(FindTable(fields, where), currentPage, pageSize, out totalCount, out totalPage);
        }

        /// <summary>The same of the lines.</summary>
        public UFTable FindDetailPageSelectField(out int totalCount, out int totalPage, string where, int currentPage, int pageSize, string fields, string aggregateFields = null, object detail = null)
        {
            return OqlQuery.Page(FindDetailTable(fields, where), currentPage, pageSize, out totalCount, out totalPage);
        }

        private static object Line()
        {
            return Activator.CreateInstance(VoucherStore.LineType(typeof(T)));
        }
    }
}
