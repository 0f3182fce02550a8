// Stand-in for the platform's voucher type settings (IVoucherTypeService): whether each voucher type waits for an audit,
// kept in memory by the type's code (none does until set); the rest of the settings are not here.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.VoucherSetting.Interface
{
    public class VoucherTypeService : IVoucherTypeService
    {
        private static readonly Dictionary<string, bool> needAudit = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        // The coding rules saved so far (SaveCodeRule), by the voucher type's ID.
        private static readonly Dictionary<string, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO> codeRules =
            new Dictionary<string, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO>(StringComparer.OrdinalIgnoreCase);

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

        /// <summary>The voucher type of the ID with the coding rule last saved for it; null where none is saved.</summary>
        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindById(string id)
        {
            lock (codeRules)
            {
                Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto;
                return id != null && codeRules.TryGetValue(id, out dto) ? dto : null;
            }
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

        /// <summary>The number of general ledger vouchers: the ledger isn't kept here, so there are none.</summary>
        public int GetGLVoucherCount()
        {
            return 0;
        }

        /// <summary>Keeps the voucher type's coding rule, by its ID; a type without an ID is refused.</summary>
        public void SaveCodeRule(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto)
        {
            string id = dto == null ? null : Convert.ToString(dto.ID);
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("The voucher type has no ID.");
            }
            lock (codeRules)
            {
                codeRules[id] = dto;
            }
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
