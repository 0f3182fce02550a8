// Stand-in for Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherTemplate<T>, the platform's voucher entity,
// which no part holds: keeps the vouchers through NewDTOPersister (in their tables: MP_IntendSaleOrder,
// MP_ManufactureOrder, MP_ManufactureReport and their _b), finds them and their lines with OQL, and moves their
// VoucherState (00 unaudited, 01 audited, 02 closed). Its voucher type's code is that of T as the files give it.
using System;
using System.Linq;
using Ufida.T.EAP.Domains;

namespace Ufida.T.BAP.BusinessApplication.BusinessVoucher
{
    public class BusinessVoucherTemplate<T>
    {
        public string VoucherTypeCode { get; set; } = CodeOf(typeof(T).Name);

        private static string CodeOf(string dto)
        {
            switch (dto)
            {
                case "MRPDTO": return (string)Ufida.T.BAP.Base.BusinessVoucherTypeEnum.MP.MRPVoucherDTO.Code;
                case "IntendSaleOrderDTO": return (string)Ufida.T.BAP.Base.BusinessVoucherTypeEnum.MP.IntendSaleOrderDTO.Code;
                case "ManufactureOrderDTO": return (string)Ufida.T.MP.DTO.VoucherTypeConst.VchCode_ManufactureOrder;
                case "ManufactureReportDTO": return Ufida.T.MP.DTO.VoucherTypeConst.VchCode_ManufactureReport;
                default: return null;
            }
        }
        public object HasAuditProcess { get; set; }

        /// <summary>Saves a new voucher, unaudited; it and its lines get an ID where they have none.</summary>
        public void Create(T dto)
        {
            SetState(dto, "00");
            new NewDTOPersister().SaveMultilayer(dto);
        }

        public void Delete(T dto)
        {
            Saved(dto);
            NewDTOPersister.Remove(dto);
        }

        public void Update(T dto)
        {
            Saved(dto);
            new NewDTOPersister().SaveMultilayer(dto);
        }

        /// <summary>Audits the voucher in the name of the signed-in user.</summary>
        public void Audit(T dto)
        {
            EAP.DataStruct.Context.UserInfo user = EAP.DataStruct.Context.TPContext.Current.User;
            NewDTOPersister.SetValue(dto, "Auditor", user != null ? user.UserName : null);
            Move(dto, "01");
        }

        public void Unaudit(T dto)
        {
            NewDTOPersister.SetValue(dto, "Auditor", null);
            Move(dto, "00");
        }

        public void Close(T dto)
        {
            Move(dto, "02");
        }

        public void Open(T dto)
        {
            Move(dto, "01");
        }

        /// <summary>The saved voucher of the ID, or the type's default where none is.</summary>
        public T FindById(string iD, bool p1)
        {
            object found = new NewDTOPersister().SearchByID(Activator.CreateInstance(typeof(T)), iD, new OqlCommand());
            return found == null ? default(T) : (T)found;
        }

        /// <summary>The Id of the state of the saved voucher of the code, or null.</summary>
        public string GetVoucherStateByCode(string code)
        {
            object voucher = FindList(null, typeof(T).Name + ".Code = '" + (code ?? string.Empty).Replace("'", "''") + "'").Cast<object>().FirstOrDefault();
            object state = voucher == null ? null : NewDTOPersister.GetValue(voucher, "VoucherState");
            return state == null ? null : Convert.ToString(((dynamic)state).Id);
        }

        /// <summary>The saved vouchers that meet the OQL where (whole: the fields are not narrowed).</summary>
        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().Search(Activator.CreateInstance(typeof(T)), new OqlCommand { WhereOql = whereOql });
        }

        /// <summary>The fields of the saved vouchers that meet the OQL where.</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().SearchTable(Activator.CreateInstance(typeof(T)), new OqlCommand { SelectOql = selectedFields, WhereOql = whereOql });
        }

        /// <summary>The fields of the saved vouchers' lines that meet the OQL where.</summary>
        public Ufida.T.EAP.Data.UFTable FindDetailTable(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().SearchTable(Activator.CreateInstance(VoucherStore.LineType(typeof(T))), new OqlCommand { SelectOql = selectedFields, WhereOql = whereOql });
        }

        /// <summary>The saved vouchers' lines that meet the OQL where.</summary>
        public System.Collections.IList FindDetailList(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().Search(Activator.CreateInstance(VoucherStore.LineType(typeof(T))), new OqlCommand { WhereOql = whereOql });
        }

        /// <summary>A page (from 1) of the fields of the saved vouchers that meet the OQL where, and how many there are.</summary>
        public Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            return OqlQuery.Page(FindTable(selectedFields, whereOql), currentPage, pageSize, out totalCount, out totalPage);
        }

        /// <summary>The same of the lines.</summary>
        public Ufida.T.EAP.Data.UFTable FindDetailPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            return OqlQuery.Page(FindDetailTable(selectedFields, whereOql), currentPage, pageSize, out totalCount, out totalPage);
        }

        // A voucher that is not saved (deleted by another meanwhile) refuses the change as the platform does.
        private static void Saved(T dto)
        {
            if (new NewDTOPersister().SearchByID(dto, NewDTOPersister.GetValue(dto, "ID"), new OqlCommand()) == null)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("BAP_ConcurrencyException");
            }
        }

        private static void Move(T dto, string code)
        {
            Saved(dto);
            SetState(dto, code);
            new NewDTOPersister().SaveMultilayer(dto);
        }

        private static void SetState(T dto, string code)
        {
            EAP.Interface.IEnumService enums = EAP.Aop.ServiceFactory.getService<EAP.Interface.IEnumService>();
            NewDTOPersister.SetValue(dto, "VoucherState", enums.getEnumValue("VoucherState", code));
        }
    }
}
