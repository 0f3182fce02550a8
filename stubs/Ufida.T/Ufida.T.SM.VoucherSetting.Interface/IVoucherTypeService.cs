// Stand-in for Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.VoucherSetting.Interface
{
    public interface IVoucherTypeService
    {
        System.Collections.IList FindList(string p0);

        bool IsNeedAudit(string voucherTypeCode);

        string GetVoucherNewCodeAlwaysAuto(Ufida.T.MP.DTO.ManufactureReportDTO dto, Dictionary<string, string> paras);

        Ufida.T.EAP.Data.UFTable FindAuditTable();

        void UpdateIsNeedAudit(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO vDto);

        Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindById(string id);

        List<string> GetInCodePrefixNames(Ufida.T.SM.DTO.VoucherSetting.GetInCodePrefixNamesParaDTO param);

        string GetBizCodeByVoucherName(string templateName);

        bool IsHasVoucherCodeSet(object name);

        bool IsNeedWorkFlow(string p0);

        dynamic FindDocCodeTable(string moduleName);

        dynamic FindTable(string p0);

        IList<Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO> getUsedPrefixion(string p0);

        dynamic GetVoucherTypeByVoucherName(string voucherName);

        int GetOrdinalNumberLength(string p0);

        List<Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO> GetPrefixionByVoucher(string nodeValue);

        int GetGLVoucherCount();

        void SaveCodeRule(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto);

        string GetMaxSerialNumber(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto);

        Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindFirst(out int resultCount, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO p1, string p2, int p3);

        dynamic FindByCode(string menuCode);
    }
}
