/*
 * Imports sale invoices. ImportVoucher checks the accounting option and prepares the batch, then
 * Create runs each invoice through processing, checking, saving and audit submission in its own
 * transaction. An invoice that fails at any step is rolled back and its errors are recorded under
 * its import voucher code, while the other invoices still commit. The returned dictionary maps
 * those codes to exception lists and is empty when every invoice succeeds.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SA.BE;
using Ufida.T.SA.DAO;
using Ufida.T.AA.DTO;
using Ufida.T.PR.DTO;
using Lanmeria.TP.EAP.Cloud.Proxy;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.DTO.Lanmeria.TP.SM;
using Ufida.T.SCM.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.PR.Interface;
using Ufida.T.GL.Interface;
using Ufida.T.EAP.Aop.Util;

namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    public class SaleInvoiceImoport : SaleImportBase
    {
        public Dictionary<string, object> ImportVoucher(IList<DTO> dtos, Dictionary<string, object> param)
        {
            // Unless SaleOption.IsAmountBySaleDelivery is true, the whole batch is rejected by
            // throwing, rather than through an error entry.
            if (!SaleOption.IsAmountBySaleDelivery())
            {
                throw new Exception("立账方式为销售发票时不支持销售发票导入！");
            }
            if (dtos == null || dtos.Count == 0)
            {
                return new Dictionary<string, object>();
            }
            // System info and attribute completion happen before Create, which processes and
            // checks the DTOs in the state these steps leave them.
            SetVoucherSysInfo(dtos, param);
            CompleteAttribute(dtos);
            return Create(dtos, param);
        }

        public virtual Dictionary<string, object> Create(IList<DTO> dtos, Dictionary<string, object> param)
        {
            Dictionary<string, object> errorList = new Dictionary<string, object>();
            var businessBP = new SaleInvoiceBP();
            if (dtos == null || dtos.Count == 0)
            {
                return errorList;
            }
            int allCount = new BusinessException(string.Empty, "ST_Ext_000", null).Data.Count;
            foreach (SADTO dto in dtos)
            {
                dto.Status = Ufida.T.EAP.Domains.DTOStatus.Touch;
                dto.SetDynamicFieldValue("isImport", true);
                IList<Exception> exceptions = new List<Exception>();
                try
                {
                    // Processing fills in derived values first, and the check runs on the
                    // processed DTO. A processing error skips both checking and saving for this
                    // invoice.
                    exceptions = DataProcess(dto);
                    if (exceptions != null && exceptions.Count > 0)
                    {                                                
                        // Errors are keyed by ImportVoucherCode, so two invoices with the same
                        // code share one entry; the code also replaces dto.Code so callers can
                        // match results.
                        AddError(errorList, dto.GetFieldValue("ImportVoucherCode").ToString(), exceptions);
                        dto.Code = dto.GetFieldValue("ImportVoucherCode").ToString();
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }
                    exceptions = DataCheck(dto);
                    if (exceptions != null && exceptions.Count > 0)
                    {                        
                        AddError(errorList, dto.GetFieldValue("ImportVoucherCode").ToString(), exceptions);
                        dto.Code = dto.GetFieldValue("ImportVoucherCode").ToString();
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }
                    // Order is save, then audit submission, then commit; a throw from either save
                    // or submission lands in the catch, which rolls back both.
                    businessBP.Create(dto as SaleInvoiceDTO);            
                    VoucherAuditSubmit(dto);
                    ServiceMethodResvol.UserCtrlCommitTrans();
                }
                catch (Exception e)
                {
                    ServiceMethodResvol.UserCtrlRollBackTrans();
                    // The caught exception is appended to the list the last completed step
                    // returned, or to a new list when that step returned null.
                    if (exceptions == null)
                    {
                        exceptions = new List<Exception>();
                    }
                    exceptions.Add(e);
                    dto.Code = dto.GetFieldValue("ImportVoucherCode").ToString();
                    // Errors are merged into any earlier entry for this code.
                    AddError(errorList, dto.GetFieldValue("ImportVoucherCode").ToString(), exceptions);
                }
            }
            return errorList;
        }

        private IList<Exception> DataProcess(SADTO dto)
        {
            return new SaleInvoiceProcess(dto, VoucherTypeCode).Process();
        }

        private IList<Exception> DataCheck(SADTO dto)
        {
            return new SaleInvoiceCheck(dto as SaleInvoiceDTO, VoucherTypeCode) { VoucherInfo = this.voucherInfo, OrigVoucherInfo = OrigVoucherInfo }.Check();
        }

        /// <summary>
        /// Merges new errors into any list already stored under the key. For example, "A" holding
        /// [e1] plus [e2] becomes a new list [e1, e2]. Passing the same list instance again changes
        /// nothing, and an existing value that is not an exception list is overwritten.
        /// </summary>
        private static void AddError(Dictionary<string, object> errorList, string key, IList<Exception> exceptions)
        {
            object existing;
            if (errorList.TryGetValue(key, out existing) && existing is IList<Exception>)
            {
                if (!object.ReferenceEquals(existing, exceptions))
                {
                    List<Exception> merged = new List<Exception>((IList<Exception>)existing);
                    merged.AddRange(exceptions);
                    errorList[key] = merged;
                }
                return;
            }
            errorList[key] = exceptions;
        }


    }
}
