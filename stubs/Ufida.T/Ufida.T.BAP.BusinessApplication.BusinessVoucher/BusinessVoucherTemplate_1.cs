// Stand-in for Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherTemplate<T>, the platform's voucher entity,
// which no part holds: keeps the vouchers in memory through NewDTOPersister and moves their VoucherState (00 unaudited,
// 01 audited, 02 closed).
using System;
using System.Threading;
using Ufida.T.EAP.Domains;

namespace Ufida.T.BAP.BusinessApplication.BusinessVoucher
{
    public class BusinessVoucherTemplate<T>
    {
        private static int lastId;

        public string VoucherTypeCode { get; set; }
        public object HasAuditProcess { get; set; }

        /// <summary>Saves a new voucher, unaudited, under a new ID where it has none.</summary>
        public void Create(T dto)
        {
            if (string.IsNullOrEmpty(Convert.ToString(NewDTOPersister.GetValue(dto, "ID"))))
            {
                NewDTOPersister.SetValue(dto, "ID", Interlocked.Increment(ref lastId));
            }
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

        public string GetVoucherStateByCode(string code)
        {
            throw new NotImplementedException();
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
