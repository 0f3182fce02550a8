/*
 * Prices outsourced manufacture-report detail lines, then clears sales department and salesman
 * references the current user has no row rights for. GetOutSourcePrice changes each DTO in
 * pm.DetailList in place and returns that same list. GetDateTemplateOutSourcePrice runs it and
 * reshapes the lines into dictionaries through data template MR10. Pricing goes line by line:
 * reference fields are synchronised and the tax rate is defaulted. The price strategy is then
 * looked up and applied against the qualified quantity, and the original quantities are restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Base;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.AA.DTO;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.Process.Base.Service;
using Ufida.T.Process.Base.Algorithm;
using Ufida.T.Process.Base;


namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 存货模块业务处理
    /// </summary>
    public class MBInventory
    {
        /// <summary>
        /// 获取详细价格
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public List<ManufactureReportDetailDTO> GetOutSourcePrice(GetOutSourcePriceParam pm)
        {
            // Assigned to DiscountRate whenever a line's price is reset below.
            int taxRate = 1;
            ServiceFactory.getService();
            //service
            GetServiceAdapter getServiceAdapter = new GetServiceAdapter();

            //报价策略的通用接口
            MpAlgorithmApapter adapter = new MpAlgorithmApapter();

            //价格策略所需字段一致性
            SyncReferenceProcessor syncPre = new SyncReferenceProcessor();

            //价格策略
            foreach (ManufactureReportDetailDTO dto in pm.DetailList)
            {
                // Each line gets its own Request, which carries the DTO under the key "dto" for
                // the reference-sync processor.
                Request req = new Request();
                req.Param["dto"] = dto;
                syncPre.Execute(req);

                //传回的日期用的是Convert.ToDateTime(bo.DateTimeList[0] + ":00:00")  ，存在2019/5/7 8:00:00这样的，会报错
                dto.VoucherDate = Convert.ToDateTime(pm.VoucherDate).Date;

                //税率取默认
                if (dto.TaxRate == null)
                {
                    // Only a null tax rate is defaulted. TaxRateChange is then called on the
                    // adapter so the line reflects the new rate.
                    dto.TaxRate = getServiceAdapter.OMCommService.GetDefaultTax(dto.Partner, dto.Process, null, null);
                    adapter.TaxRateChange(dto);
                }

                //按合格数量计算价格
                decimal? quantity = ((SCMVoucherDetailBaseDTO)dto).Quantity;
                // Both quantities are saved here and written back at the end of the loop body. The
                // caller therefore sees the original quantities even though pricing used the
                // qualified ones.
                decimal? processSubUnitQuantity = dto.ProcessSubUnitQuantity;
                ((SCMVoucherDetailBaseDTO)dto).Quantity = dto.QualifiedQuantity;
                dto.ProcessSubUnitQuantity = dto.ProcessSubUnitQualifiedQuantity;

                // The price strategy is looked up after the quantities are swapped, so the lookup
                // sees the line's qualified quantity.
                PriceTraceDTO priceTraceDTO = getServiceAdapter.OMCommService.GetPriceStrategy(adapter.GetHeadDto(dto), adapter.GetDetailDto(dto));

                //供应商外含税
                if (dto.Partner.IsContainTaxOnPurchase)
                {
                    // A partner with IsContainTaxOnPurchase has OrigPrice cleared even when no
                    // strategy is found. Partner must be non-null for every line, since it is
                    // dereferenced here and in both loops below.
                    dto.OrigPrice = null;
                    dto.DiscountRate = taxRate;
                }

                if (priceTraceDTO != null)
                {
                    dto.OrigPrice = null;
                    dto.DiscountRate = taxRate;
                    // SetPriceStrategy also runs while the qualified quantities are still swapped
                    // in.
                    getServiceAdapter.IOMPriceStrategy.SetPriceStrategy(adapter.GetHeadDto(dto), adapter.GetDetailDto(dto), priceTraceDTO);
                }

                ((SCMVoucherDetailBaseDTO)dto).Quantity = quantity;
                dto.ProcessSubUnitQuantity = processSubUnitQuantity;
            }

            // Row-rights results are cached per ID, so each distinct department or person is
            // checked with SCMAuth only once. Example: three lines with the same salesman ID lead
            // to a single HasRowAuthById call for that ID.
            Dictionary<String, Boolean> departmentDic = new Dictionary<string, bool>();
            Dictionary<String, Boolean> perdonDic = new Dictionary<string, bool>();

            for (Int32 wz = 0; wz < pm.DetailList.Count; wz++)
            {
                if (pm.DetailList[wz].Partner.IdsaleDepartment != null)
                {
                    String departId = pm.DetailList[wz].Partner.IdsaleDepartment.ToString();

                    if (!departmentDic.ContainsKey(departId))
                    {
                        departmentDic.Add(departId, SCMAuth.HasRowAuthById("DepartmentDTO", departId));
                    }


                }
                if (pm.DetailList[wz].Partner.IdsaleMan != null)
                {
                    String perdonId = pm.DetailList[wz].Partner.IdsaleMan.ToString();

                    if (!perdonDic.ContainsKey(perdonId))
                    {
                        perdonDic.Add(perdonId, SCMAuth.HasRowAuthById("PersonDTO", perdonId));
                    }

                }



            }
            // Second pass: a line whose department or salesman lacks row rights has that reference
            // nulled, while IdsaleDepartment and IdsaleMan stay set. The change is made on the
            // Partner object, so a partner shared by several lines is cleared for all of them.
            for (Int32 wz = 0; wz < pm.DetailList.Count; wz++)
            {
                if (pm.DetailList[wz].Partner.IdsaleDepartment != null)
                {
                    String departId = pm.DetailList[wz].Partner.IdsaleDepartment.ToString();
                    if (!departmentDic[departId])
                    {
                        pm.DetailList[wz].Partner.SaleDepartment = null;
                    }

                }
                if (pm.DetailList[wz].Partner.IdsaleMan != null)
                {
                    String perdonId = pm.DetailList[wz].Partner.IdsaleMan.ToString();
                    if (!perdonDic[perdonId])
                    {
                        pm.DetailList[wz].Partner.SaleMan = null;
                    }
                }
            }


            // The returned list is pm.DetailList itself, now modified.
            return pm.DetailList;
        }

        /// <summary>
        /// 数据模板获取计算的价格
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public List<Dictionary<string, object>> GetDateTemplateOutSourcePrice(GetOutSourcePriceParam pm)
        {
            // Prices first, so the template renders the finished lines.
            List<ManufactureReportDetailDTO> detailList = this.GetOutSourcePrice(pm);

            List<Dictionary<string, object>> resultList = GetManufactureReportDetailsDataTemplate(detailList);
            return resultList;
        }

        private List<Dictionary<string, object>> GetManufactureReportDetailsDataTemplate(List<ManufactureReportDetailDTO> detailDTO)
        {
            // The template works on a whole report, so the details are wrapped in a fresh
            // ManufactureReportDTO. The as-cast below yields null if the ManufactureReportDetails
            // entry is not a list of dictionaries.
            ManufactureReportDTO manufactureReportDto = new ManufactureReportDTO();
            manufactureReportDto.ManufactureReportDetails = detailDTO;
            //数据模板
            return GetManufactureReportDataTemplate(manufactureReportDto)["ManufactureReportDetails"] as List<Dictionary<string, object>>;
        }

        private Dictionary<string, object> GetManufactureReportDataTemplate(ManufactureReportDTO dto)
        {
            // Resolves the data template service through ServiceFactory and renders template MR10
            // for the report.
            return (ServiceFactory.getService() as IDataTemplateService).GetData("MR10", dto);
        }

    }
}
