/*
 * Turns a sale quotation DTO into the mini program's header-and-lines response model. GetData
 * casts the incoming SADTO; anything that is not a SaleQuotationDTO becomes null and yields an
 * empty response. Convert fills the header with date, state name, code, amounts and discount
 * percentage. It then passes each line to ConvertDetail, which maps inventory text, quantity with
 * unit, ten free item values, and prices and amounts. Numbers go through SCMFormat and are stored
 * as strings.
 */
using System;
using System.Collections.Generic;
using Lanmeria.T.MiniProgram.Model;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    /// <summary>
    /// 销售报价单小程序数据转换适配器
    /// </summary>
    public class SaleQuotationMiniProgramAdapter : MiniProgramAdapter
    {
        public MiniProgramViewModelDataResponse GetData(SADTO dto)
        {
            // "as" gives null for a different DTO type instead of throwing, and Convert then
            // returns an empty response.
            SaleQuotationDTO saleQuotationDTO = dto as SaleQuotationDTO;
            return Convert(saleQuotationDTO);
        }

        private MiniProgramViewModelDataResponse Convert(SaleQuotationDTO saleQuotationDTO)
        {
            MiniProgramViewModelDataResponse response = new MiniProgramViewModelDataResponse();
            // Multiplier that turns the discount rate into a percentage: a rate of 0.95 becomes 95
            // before the "%" sign is appended.
            int trstint = 100;
            if (saleQuotationDTO != null)
            {
                response.VoucherTypeName = "报价单";
                response.VoucherDate = SCMFormat.FormatDate(saleQuotationDTO.VoucherDate);
                // The state name comes from the enum service by id. With no state, an empty id or
                // no matching item, VoucherStateName stays unset.
                if (saleQuotationDTO.VoucherState != null && !string.IsNullOrEmpty(saleQuotationDTO.VoucherState.Id))
                {
                    EnumItem enumItem = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumItem(saleQuotationDTO.VoucherState.Id);
                    if (enumItem != null)
                    {
                        response.VoucherStateName = enumItem.Name;
                    }
                }
                response.VoucherCode = saleQuotationDTO.Code;
                // A null amount is formatted as 0, so the header always carries a formatted number
                // here.
                response.Amount = SCMFormat.FormatAmount(saleQuotationDTO.OrigAmount == null ? 0 : saleQuotationDTO.OrigAmount).ToString();
                response.TaxAmount = SCMFormat.FormatAmount(saleQuotationDTO.OrigTaxAmount == null ? 0 : saleQuotationDTO.OrigTaxAmount).ToString();
                response.DiscountAmount = SCMFormat.FormatAmount(saleQuotationDTO.DiscountRate == null ? 0 : saleQuotationDTO.DiscountRate * trstint).ToString() + "%";
                response.CustomerMemo = saleQuotationDTO.CustomerMemo;

                if (saleQuotationDTO.SaleQuotationDetails != null && saleQuotationDTO.SaleQuotationDetails.Count > 0)
                {
                    // The detail list is created only when there is at least one line, so a
                    // quotation without lines keeps the model's default for it.
                    if (response.MiniProgramViewModelDetailResponses == null)
                    {
                        response.MiniProgramViewModelDetailResponses = new List<MiniProgramViewModelDetailResponse>();
                    }
                    foreach (SaleQuotationDetailDTO saleQuotationDetail in saleQuotationDTO.SaleQuotationDetails)
                    {
                        response.MiniProgramViewModelDetailResponses.Add(ConvertDetail(saleQuotationDetail));
                    }
                }
            }
            return response;
        }

        private MiniProgramViewModelDetailResponse ConvertDetail(SaleQuotationDetailDTO detailDTO)
        {
            MiniProgramViewModelDetailResponse detailResponse = new MiniProgramViewModelDetailResponse();
            if (detailDTO != null)
            {
                if (detailDTO.Inventory != null)
                {
                    // Inventory text is the code in 【】 brackets followed by the name. Without an
                    // inventory, both inventory fields stay unset.
                    detailResponse.InventoryCodeName = "【" + detailDTO.Inventory.Code + "】" + detailDTO.Inventory.Name;
                    detailResponse.InventorySpecification = detailDTO.Inventory.Specification;
                }
                // The unit name follows the formatted number with no separator; a missing unit
                // appends nothing, and a null quantity shows as formatted 0.
                detailResponse.Quantity = SCMFormat.FormatQuantity(detailDTO.Quantity == null ? 0 : detailDTO.Quantity).ToString() + (detailDTO.Unit == null ? string.Empty : detailDTO.Unit.Name);
                // A missing dynamic field value stays null instead of becoming an empty string;
                // the same applies to freeitem0 through freeitem9.
                detailResponse.Freeitem0 = detailDTO.GetDynamicFieldValue("freeitem0") == null ? null : detailDTO.GetDynamicFieldValue("freeitem0").ToString();
                detailResponse.Freeitem1 = detailDTO.GetDynamicFieldValue("freeitem1") == null ? null : detailDTO.GetDynamicFieldValue("freeitem1").ToString();
                detailResponse.Freeitem2 = detailDTO.GetDynamicFieldValue("freeitem2") == null ? null : detailDTO.GetDynamicFieldValue("freeitem2").ToString();
                detailResponse.Freeitem3 = detailDTO.GetDynamicFieldValue("freeitem3") == null ? null : detailDTO.GetDynamicFieldValue("freeitem3").ToString();
                detailResponse.Freeitem4 = detailDTO.GetDynamicFieldValue("freeitem4") == null ? null : detailDTO.GetDynamicFieldValue("freeitem4").ToString();
                detailResponse.Freeitem5 = detailDTO.GetDynamicFieldValue("freeitem5") == null ? null : detailDTO.GetDynamicFieldValue("freeitem5").ToString();
                detailResponse.Freeitem6 = detailDTO.GetDynamicFieldValue("freeitem6") == null ? null : detailDTO.GetDynamicFieldValue("freeitem6").ToString();
                detailResponse.Freeitem7 = detailDTO.GetDynamicFieldValue("freeitem7") == null ? null : detailDTO.GetDynamicFieldValue("freeitem7").ToString();
                detailResponse.Freeitem8 = detailDTO.GetDynamicFieldValue("freeitem8") == null ? null : detailDTO.GetDynamicFieldValue("freeitem8").ToString();
                detailResponse.Freeitem9 = detailDTO.GetDynamicFieldValue("freeitem9") == null ? null : detailDTO.GetDynamicFieldValue("freeitem9").ToString();

                // Price takes the discounted original-currency price and Amount the discounted
                // original amount. TaxPrice and TaxAmount take OrigTaxPrice and OrigTaxAmount, and
                // each null is formatted as 0.
                detailResponse.Price = SCMFormat.FormatPrice(detailDTO.OrigDiscountPrice == null ? 0 : detailDTO.OrigDiscountPrice).ToString();
                detailResponse.TaxPrice = SCMFormat.FormatPrice(detailDTO.OrigTaxPrice == null ? 0 : detailDTO.OrigTaxPrice).ToString();
                detailResponse.Amount = SCMFormat.FormatAmount(detailDTO.OrigDiscountAmount == null ? 0 : detailDTO.OrigDiscountAmount).ToString();
                detailResponse.TaxAmount = SCMFormat.FormatAmount(detailDTO.OrigTaxAmount == null ? 0 : detailDTO.OrigTaxAmount).ToString();
            }
            return detailResponse;
        }
    }
}
