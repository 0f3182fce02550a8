// Stand-in for Ufida.T.SA.DTO.AbstractSaleInvoiceUpdateSourceBackBP<T1,T2>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class AbstractSaleInvoiceUpdateSourceBackBP<T1, T2> : IUpdateBack<SaleInvoiceDTO>
    {
        public virtual void Delete(object saleDeliveryOldDTO)
        {
            throw new NotImplementedException();
        }

        public virtual void DeleteSetSourceRelation(object clone)
        {
            throw new NotImplementedException();
        }

        public virtual void CreateSetSourceRelation(object saleDelivery)
        {
            throw new NotImplementedException();
        }

        public virtual void Create(object saleDelivery)
        {
            throw new NotImplementedException();
        }

        public virtual void UpdateSetSourceRelation(object updateOldDTO, object saleDeliveryOldDTO)
        {
            throw new NotImplementedException();
        }

        public virtual void Update(object updateOldDTO, object oldDto)
        {
            throw new NotImplementedException();
        }

        protected virtual string[] ExecuteExceedValidatePropertiess { get; set; }
        protected virtual int[] Flag { get; set; }
        protected virtual string ExecuteProperty { get; set; }

        protected virtual System.Collections.IList GetSourceDetails(string whereOql)
        {
            throw new NotImplementedException();
        }

        protected virtual Ufida.T.EAP.Data.UFDataTable GetIsLastDetailList(string isLastDetailListSql)
        {
            throw new NotImplementedException();
        }

        protected virtual bool ExecuteExceedValidate(T2 sourceVoucherDetail)
        {
            throw new NotImplementedException();
        }

        public T2 GetUpdateSourceDetail(Ufida.T.SA.DTO.SaleInvoiceDetailDTO saleInvoiceDetail)
        {
            throw new NotImplementedException();
        }

        protected virtual void AfterUpdateBackOnCreate(T2 sourceVoucherDetail, Ufida.T.SA.DTO.SaleInvoiceDetailDTO currentVoucherDetail)
        {
            throw new NotImplementedException();
        }

        protected virtual void AfterUpdateBackOnDelete(T2 sourceVoucherDetail, Ufida.T.SA.DTO.SaleInvoiceDetailDTO currentVoucherDetail)
        {
            throw new NotImplementedException();
        }

        protected virtual void AfterUpdateBackOnUpdate(T2 sourceVoucherDetail, Ufida.T.SA.DTO.SaleInvoiceDetailDTO currentVoucherDetail, Ufida.T.SA.DTO.SaleInvoiceDetailDTO oldVoucherDetail)
        {
            throw new NotImplementedException();
        }

        protected virtual void SyncSourceDetailReferenceProperties(SaleInvoiceDetailDTO currentVoucherDetail, T2 sourceVoucherDetail)
        {
            throw new NotImplementedException();
        }

        protected virtual void UpdateBack(SaleInvoiceDTO currentVoucher)
        {
            throw new NotImplementedException();
        }

        protected virtual void CreateSourceRelation(SaleInvoiceDetailDTO currentVoucherDetail, T2 sourceVoucherDetail)
        {
            throw new NotImplementedException();
        }
    }
}
