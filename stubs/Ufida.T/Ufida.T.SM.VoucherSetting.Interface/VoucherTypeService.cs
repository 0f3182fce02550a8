// Stand-in for the platform's voucher type settings (IVoucherTypeService): whether each voucher type waits for an audit,
// kept in memory by the type's code (none does until set); the rest of the settings are not here.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.VoucherSetting.Interface
{
    public class VoucherTypeService : IVoucherTypeService
    {
        private static readonly Dictionary<string, bool> needAudit = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public System.Collections.IList FindList(string p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether vouchers of the type wait for an audit: as last set for the type (UpdateIsNeedAudit), else not.</summary>
        public bool IsNeedAudit(string voucherTypeCode)
        {
            lock (needAudit)
            {
                bool value;
                return voucherTypeCode != null && needAudit.TryGetValue(voucherTypeCode, out value) && value;
            }
        }

        public string GetVoucherNewCodeAlwaysAuto(Ufida.T.MP.DTO.ManufactureReportDTO dto, Dictionary<string, string> paras)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindAuditTable()
        {
            throw new NotImplementedException();
        }

        /// <summary>Sets whether vouchers of the type (by its code) wait for an audit.</summary>
        public void UpdateIsNeedAudit(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO vDto)
        {
            lock (needAudit)
            {
                needAudit[vDto.Code] = vDto.IsNeedAudit;
            }
        }

        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindById(string id)
        {
            throw new NotImplementedException();
        }

        public List<string> GetInCodePrefixNames(Ufida.T.SM.DTO.VoucherSetting.GetInCodePrefixNamesParaDTO param)
        {
            throw new NotImplementedException();
        }

        public string GetBizCodeByVoucherName(string templateName)
        {
            throw new NotImplementedException();
        }

        public bool IsHasVoucherCodeSet(object name)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether vouchers of the type go through a workflow: no workflow is set up here.</summary>
        public bool IsNeedWorkFlow(string p0)
        {
            return false;
        }

        public dynamic FindDocCodeTable(string moduleName)
        {
            throw new NotImplementedException();
        }

        public dynamic FindTable(string p0)
        {
            throw new NotImplementedException();
        }

        public IList<Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO> getUsedPrefixion(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic GetVoucherTypeByVoucherName(string voucherName)
        {
            throw new NotImplementedException();
        }

        public int GetOrdinalNumberLength(string p0)
        {
            throw new NotImplementedException();
        }

        public List<Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO> GetPrefixionByVoucher(string nodeValue)
        {
            throw new NotImplementedException();
        }

        public int GetGLVoucherCount()
        {
            throw new NotImplementedException();
        }

        public void SaveCodeRule(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto)
        {
            throw new NotImplementedException();
        }

        public string GetMaxSerialNumber(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindFirst(out int resultCount, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO p1, string p2, int p3)
        {
            throw new NotImplementedException();
        }

        public dynamic FindByCode(string menuCode)
        {
            throw new NotImplementedException();
        }
    }
}
