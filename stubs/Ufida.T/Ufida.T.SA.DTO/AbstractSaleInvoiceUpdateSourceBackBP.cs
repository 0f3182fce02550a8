// Stand-in for Ufida.T.SA.DTO.AbstractSaleInvoiceUpdateSourceBackBP<T1,T2>, which no part holds: writes an invoice's
// lines back to their source lines (T2) through the members that its subclass overrides (written from its callers).
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class AbstractSaleInvoiceUpdateSourceBackBP<T1, T2> : IUpdateBack<SaleInvoiceDTO>
    {
        private readonly Dictionary<SaleInvoiceDetailDTO, T2> sources = new Dictionary<SaleInvoiceDetailDTO, T2>();

        /// <summary>Lowers each source line's executed quantity by its deleted invoice line's.</summary>
        public virtual void Delete(object saleDeliveryOldDTO)
        {
            Execute((SaleInvoiceDTO)saleDeliveryOldDTO, -1);
        }

        public virtual void DeleteSetSourceRelation(object clone)
        {
            FindSources((SaleInvoiceDTO)clone);
        }

        /// <summary>Finds each line's source line and relates the two.</summary>
        public virtual void CreateSetSourceRelation(object saleDelivery)
        {
            foreach (KeyValuePair<SaleInvoiceDetailDTO, T2> line in FindSources((SaleInvoiceDTO)saleDelivery))
            {
                if (line.Key.SaleInvoiceSourceRelations == null)
                {
                    line.Key.SaleInvoiceSourceRelations = new List<dynamic>();
                }
                CreateSourceRelation(line.Key, line.Value);
            }
        }

        /// <summary>Raises each source line's executed quantity by its invoice line's; a source that this would exceed
        /// refuses it (UpdateBack_ExecuteExceed), and what was changed is undone where the write-back fails.</summary>
        public virtual void Create(object saleDelivery)
        {
            Execute((SaleInvoiceDTO)saleDelivery, 1);
        }

        private Dictionary<SaleInvoiceDetailDTO, T2> FindSources(SaleInvoiceDTO invoice)
        {
            sources.Clear();
            List<SaleInvoiceDetailDTO> lines = invoice.SaleInvoiceDetails.FindAll(line => line.SourceVoucherDetailId != null);
            if (lines.Count == 0)
            {
                return sources;
            }
            System.Collections.IList found = GetSourceDetails(typeof(T2).Name + ".ID in (" + string.Join(",", lines.ConvertAll(line => Convert.ToString(line.SourceVoucherDetailId))) + ")");
            foreach (SaleInvoiceDetailDTO line in lines)
            {
                foreach (T2 source in found)
                {
                    if (Convert.ToString(((dynamic)source).ID) == Convert.ToString(line.SourceVoucherDetailId))
                    {
                        sources[line] = source;
                    }
                }
            }
            return sources;
        }

        private void Execute(SaleInvoiceDTO invoice, int sign)
        {
            if (sources.Count == 0)
            {
                FindSources(invoice);
            }
            List<KeyValuePair<SaleInvoiceDetailDTO, T2>> done = new List<KeyValuePair<SaleInvoiceDetailDTO, T2>>();
            try
            {
                foreach (KeyValuePair<SaleInvoiceDetailDTO, T2> line in sources)
                {
                    AddExecuted(line.Value, sign * line.Key.Quantity.GetValueOrDefault());
                    if (sign > 0 && !ExecuteExceedValidate(line.Value))
                    {
                        AddExecuted(line.Value, -line.Key.Quantity.GetValueOrDefault());
                        throw new Ufida.T.EAP.ErrorInfo.BusinessException("UpdateBack_ExecuteExceed", ExecuteProperty);
                    }
                    After(line, sign);
                    done.Add(line);
                }
                UpdateBack(invoice);
            }
            catch
            {
                foreach (KeyValuePair<SaleInvoiceDetailDTO, T2> line in done)
                {
                    AddExecuted(line.Value, -sign * line.Key.Quantity.GetValueOrDefault());
                    After(line, -sign);
                }
                throw;
            }
        }

        private void AddExecuted(T2 source, decimal quantity)
        {
            object executed = Ufida.T.EAP.Domains.NewDTOPersister.GetValue(source, ExecuteProperty);
            Ufida.T.EAP.Domains.NewDTOPersister.SetValue(source, ExecuteProperty, Convert.ToDecimal(executed ?? 0m) + quantity);
        }

        private void After(KeyValuePair<SaleInvoiceDetailDTO, T2> line, int sign)
        {
            if (sign > 0)
            {
                AfterUpdateBackOnCreate(line.Value, line.Key);
            }
            else
            {
                AfterUpdateBackOnDelete(line.Value, line.Key);
            }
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

        /// <summary>The source line of the invoice line, or null.</summary>
        public T2 GetUpdateSourceDetail(Ufida.T.SA.DTO.SaleInvoiceDetailDTO saleInvoiceDetail)
        {
            T2 source;
            sources.TryGetValue(saleInvoiceDetail, out source);
            return source;
        }

        protected virtual void AfterUpdateBackOnCreate(T2 sourceVoucherDetail, Ufida.T.SA.DTO.SaleInvoiceDetailDTO currentVoucherDetail)
        {
        }

        protected virtual void AfterUpdateBackOnDelete(T2 sourceVoucherDetail, Ufida.T.SA.DTO.SaleInvoiceDetailDTO currentVoucherDetail)
        {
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
