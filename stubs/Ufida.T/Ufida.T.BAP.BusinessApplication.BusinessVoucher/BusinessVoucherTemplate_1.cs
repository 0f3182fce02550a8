// Stand-in for Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherTemplate<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.BusinessApplication.BusinessVoucher
{
    public class BusinessVoucherTemplate<T>
    {
        public string VoucherTypeCode { get; set; }
        public object HasAuditProcess { get; set; }

        public void Create(T dto)
        {
            throw new NotImplementedException();
        }

        public void Delete(T dto)
        {
            throw new NotImplementedException();
        }

        public void Update(T dto)
        {
            throw new NotImplementedException();
        }

        public void Audit(T dto)
        {
            throw new NotImplementedException();
        }

        public void Unaudit(T dto)
        {
            throw new NotImplementedException();
        }

        public void Close(T dto)
        {
            throw new NotImplementedException();
        }

        public void Open(T dto)
        {
            throw new NotImplementedException();
        }

        public T FindById(string iD, bool p1)
        {
            throw new NotImplementedException();
        }

        public string GetVoucherStateByCode(string code)
        {
            throw new NotImplementedException();
        }
    }
}
