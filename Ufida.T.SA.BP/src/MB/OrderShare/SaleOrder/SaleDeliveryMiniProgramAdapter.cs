/*
 * Builds the flat view model that a mini-program shows for one sale delivery voucher, together
 * with one detail entry per voucher line. GetData is the entry point: it first collects the
 * voucher's state text into a per-ID dictionary, then Convert copies header fields, amounts and
 * logistics data into the response and hands each line to ConvertDetail. The state text joins the
 * voucher state name with the states reported by the receive, sale-out and invoice info objects,
 * each of which is given the mini-program template before it is asked. Null amounts and prices are
 * formatted as zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.AA.BD;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.COM;
using Ufida.T.SCM.ST.BD;
using Ufida.T.EAP.Core;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.BD;
using Ufida.T.SA.BP.MB.OrderShare.SaleDelivery;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SCM.Base;
using Lanmeria.T.MiniProgram.Model;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    /// <summary>
    /// 销货单小程序通用接口适配器
    /// </summary>
    public class SaleDeliveryMiniProgramAdapter : MiniProgramAdapter
    {

        /// <summary>
        /// Entry point: turns one delivery voucher into the mini-program response. The direct cast
        /// to SaleDeliveryDTO throws if the argument is some other SADTO, so callers must pass a
        /// delivery voucher.
        /// </summary>
        public MiniProgramViewModelDataResponse GetData(SADTO dto)
        {
            SaleDeliveryDTO saleDetailDTO = dto as SaleDeliveryDTO;
            var dicsState = GetSaleDeliveryStateDic((SaleDeliveryDTO)dto);
            return Convert(saleDetailDTO, dicsState);
        }

        /// <summary>
        /// 获取销货单的各种状态和相关数据，以ID为唯一健
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private Dictionary<string, Dictionary<string, Object>> GetSaleDeliveryStateDic(SaleDeliveryDTO dto)
        {
            //获取模板设置需要显示的状态
            var templates = new SaleDeliveryExecuteTemplate().GetShowMiniProgramTemplate();
            // Holds the state pieces that are later joined with spaces. It always gets at least
            // one entry, so the Aggregate call below never runs on an empty list.
            IList<string> unitedStates = new List<string>();
            // For state id "181" only the state name is shown, and the receive, sale-out and
            // invoice infos are not asked.
            if (dto.VoucherState != null && dto.VoucherState.Id == "181")
            {
                unitedStates.Add(dto.VoucherState.Name);
            }
            else
            {
                // A null voucher state adds an empty string, so the joined text then starts with a
                // space.
                unitedStates.Add(dto.VoucherState != null ? dto.VoucherState.Name : string.Empty);
                //获取收/销票执行状态集合
                var saleDeliveryVouchers = new List<IDeliveryVoucherInfo>
                {
                    new SaleDeliveryReceiveInfo(),
                    new SaleDeliverySaleOutInfo(),
                    new SaleDeliveryInvoiceInfo()
                };
                // Each info gets the same template before FindInfo, and only infos that return a
                // state add text. The list order (receive, sale-out, invoice) is the order the
                // text appears in.
                foreach (var info in saleDeliveryVouchers)
                {
                    //设置传入模板对象
                    info.TemplateInfo = templates;
                    var voucherState = info.FindInfo(dto);
                    if (voucherState != null)
                        unitedStates.Add(voucherState.StateValue);
                }
            }
            // Joins the pieces with single spaces, e.g. ["A", "B", "C"] gives "A B C". One piece
            // is returned unchanged.
            var saleDeliveryExecuteState = unitedStates.Aggregate((a, b) => a + " " + b);

            // The dictionary is new here, so the ContainsKey check always passes and it holds
            // exactly one entry, keyed by the voucher ID string.
            var paramDicsValue = new Dictionary<string, Dictionary<string, Object>>();
            if (!paramDicsValue.ContainsKey(dto.ID.ToString()))
            {
                // Apart from voucherState, every entry is a fixed empty string or 0. Convert
                // therefore shows formatted zeros for the quantities and "0" for the invoice code
                // and number.
                Dictionary<string, Object> stateDicValue = new Dictionary<string, Object>();
                stateDicValue.Add("voucherState", saleDeliveryExecuteState);
                stateDicValue.Add("SaleOutState", string.Empty);
                stateDicValue.Add("SaleInvoiceState", string.Empty);
                stateDicValue.Add("totalquantity", 0);
                stateDicValue.Add("totalSaleOutQuantity", 0);
                stateDicValue.Add("notSaleOutQuantity", 0);
                stateDicValue.Add("saleInvoiceVoucherCode", 0);
                stateDicValue.Add("saleInvoiceVoucherNo", 0);
                paramDicsValue.Add(dto.ID.ToString(), stateDicValue);
            }
            return paramDicsValue;
        }
        /// <summary>
        /// Callers must pass a dictionary that has an entry for this voucher's ID string, because
        /// every lookup below indexes it directly. A null DTO returns an empty response.
        /// </summary>
        private MiniProgramViewModelDataResponse Convert(SaleDeliveryDTO saleDeliveryDTO, Dictionary<string, Dictionary<string, Object>> paramDicsValue)
        {
            // Scales the discount rate to a percentage, e.g. 0.95 becomes 95 and is shown as
            // "95%".
            int yftxt = 100;
            MiniProgramViewModelDataResponse miniProgramSaleDeliveryVM = new MiniProgramViewModelDataResponse();
            if (saleDeliveryDTO != null)
            {
                miniProgramSaleDeliveryVM.VoucherTypeName = "销货单";
                miniProgramSaleDeliveryVM.VoucherDate = SCMFormat.FormatDate(saleDeliveryDTO.VoucherDate);
                if (saleDeliveryDTO.VoucherState != null && !string.IsNullOrEmpty(saleDeliveryDTO.VoucherState.Id))
                {
                    // Resolves the state id to its enum item through the enum service. An id with
                    // no item leaves VoucherStateName unset.
                    var saleDeliveryState = ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumItem(saleDeliveryDTO.VoucherState.Id);
                    if (saleDeliveryState != null)
                        miniProgramSaleDeliveryVM.VoucherStateName = saleDeliveryState.Name;
                }
                // DateTime.MinValue is treated as "not audited", and the audit date then stays
                // unset.
                if (saleDeliveryDTO.AuditedDate != DateTime.MinValue)
                {
                    miniProgramSaleDeliveryVM.VoucherAuditedDate = SCMFormat.FormatDate(saleDeliveryDTO.AuditedDate);
                }
                // Must run before VoucherStateName is overwritten below, so the audit state keeps
                // the plain enum name and not the joined execution text.
                miniProgramSaleDeliveryVM.VoucherAuditState = miniProgramSaleDeliveryVM.VoucherStateName;
                miniProgramSaleDeliveryVM.VoucherSaleOutState = paramDicsValue[saleDeliveryDTO.ID.ToString()]["SaleOutState"].ToString();
                miniProgramSaleDeliveryVM.VoucherSaleInvoiceState = paramDicsValue[saleDeliveryDTO.ID.ToString()]["SaleInvoiceState"].ToString();
                // Replaces the enum name with the space-joined state text built in
                // GetSaleDeliveryStateDic.
                miniProgramSaleDeliveryVM.VoucherStateName = paramDicsValue[saleDeliveryDTO.ID.ToString()]["voucherState"].ToString();

                // The dictionary values are boxed ints, so they go through string and back to
                // decimal before formatting.
                miniProgramSaleDeliveryVM.TotalQuantity = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(System.Convert.ToDecimal(paramDicsValue[saleDeliveryDTO.ID.ToString()]["totalquantity"].ToString())).ToString();
                miniProgramSaleDeliveryVM.TotalSaleOutQuantity = SCMFormat.FormatQuantity(System.Convert.ToDecimal(paramDicsValue[saleDeliveryDTO.ID.ToString()]["totalSaleOutQuantity"].ToString())).ToString();
                miniProgramSaleDeliveryVM.NotSaleOutQuantity = SCMFormat.FormatQuantity(System.Convert.ToDecimal(paramDicsValue[saleDeliveryDTO.ID.ToString()]["notSaleOutQuantity"].ToString())).ToString();
                miniProgramSaleDeliveryVM.SaleInvoiceVoucherCode = paramDicsValue[saleDeliveryDTO.ID.ToString()]["saleInvoiceVoucherCode"].ToString();
                miniProgramSaleDeliveryVM.SaleInvoiceVoucherNo = paramDicsValue[saleDeliveryDTO.ID.ToString()]["saleInvoiceVoucherNo"].ToString();

                miniProgramSaleDeliveryVM.VoucherCode = saleDeliveryDTO.Code;
                // A null amount is formatted as 0.
                miniProgramSaleDeliveryVM.Amount = SCMFormat.FormatAmount(saleDeliveryDTO.OrigAmount != null ? saleDeliveryDTO.OrigAmount : 0).ToString();
                miniProgramSaleDeliveryVM.TaxAmount = SCMFormat.FormatAmount(saleDeliveryDTO.OrigTaxAmount != null ? saleDeliveryDTO.OrigTaxAmount : 0).ToString();
                miniProgramSaleDeliveryVM.LogisticsCode = saleDeliveryDTO.TransDocNo;
                miniProgramSaleDeliveryVM.TransDocNo = saleDeliveryDTO.DeliveryCode;
                miniProgramSaleDeliveryVM.DiscountAmount = SCMFormat.FormatAmount(saleDeliveryDTO.DiscountRate != null ? saleDeliveryDTO.DiscountRate * yftxt : (decimal?)0).ToString() + "%";
                //物流公司
                var logisticsNetworkDTO = saleDeliveryDTO.LogisticsNetwork;
                // Loads the logistics network by id only when the DTO did not already carry it, so
                // no service call is made if it is already present.
                if (logisticsNetworkDTO == null && saleDeliveryDTO.IdLogisticsNetwork != null)
                {
                    logisticsNetworkDTO = ServiceFactory.getService<Ufida.T.AA.Interface.ILogisticsNetworkService>().FindById(saleDeliveryDTO.IdLogisticsNetwork);
                }
                if (logisticsNetworkDTO != null)
                {
                    miniProgramSaleDeliveryVM.LogisticsNetworkName = logisticsNetworkDTO.Name;
                }
                miniProgramSaleDeliveryVM.TransVehicleInfo = saleDeliveryDTO.TransVehicleInfo;
                miniProgramSaleDeliveryVM.TransDriverPhone = saleDeliveryDTO.TransDriverPhone;
                miniProgramSaleDeliveryVM.TransDriverPhone = saleDeliveryDTO.TransDriverPhone;
                miniProgramSaleDeliveryVM.CustomerMemo = saleDeliveryDTO.CustomerMemo;
                //详细
                if (saleDeliveryDTO.SaleDeliveryDetails != null && saleDeliveryDTO.SaleDeliveryDetails.Count > 0)
                {
                    // The detail list is created only when there are lines. A voucher with no
                    // lines leaves the property as the response object built it.
                    if (miniProgramSaleDeliveryVM.MiniProgramViewModelDetailResponses == null)
                    {
                        miniProgramSaleDeliveryVM.MiniProgramViewModelDetailResponses = new List<MiniProgramViewModelDetailResponse>();
                    }
                    foreach (SaleDeliveryDetailDTO detilDto in saleDeliveryDTO.SaleDeliveryDetails)
                    {
                        miniProgramSaleDeliveryVM.MiniProgramViewModelDetailResponses.Add(ConvertDetail(detilDto));
                    }
                }
            }
            return miniProgramSaleDeliveryVM;
        }
        /// <summary>
        /// Maps one voucher line. A null line gives an empty detail entry, not null.
        /// </summary>
        private MiniProgramViewModelDetailResponse ConvertDetail(SaleDeliveryDetailDTO detailDTO)
        {
            MiniProgramViewModelDetailResponse miniProgramSaleDeliveryDetailVM = new MiniProgramViewModelDetailResponse();
            if (detailDTO != null)
            {
                if (detailDTO.Inventory != null)
                {
                    // Shows the inventory as its code in 【】 brackets followed by the name, e.g.
                    // code A01 and name Pen give "【A01】Pen".
                    miniProgramSaleDeliveryDetailVM.InventoryCodeName = "【" + detailDTO.Inventory.Code + "】" + detailDTO.Inventory.Name;
                    miniProgramSaleDeliveryDetailVM.InventorySpecification = detailDTO.Inventory.Specification;
                }
                // Appends the unit name directly to the formatted quantity, with no separator, so
                // the line's Unit must be set.
                miniProgramSaleDeliveryDetailVM.Quantity = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(detailDTO.Quantity != null ? detailDTO.Quantity : 0).ToString() + detailDTO.Unit.Name;
                // Each free item reads the dynamic field twice: a missing or null value stays
                // null, and anything else becomes its string form.
                miniProgramSaleDeliveryDetailVM.Freeitem0 = detailDTO.GetDynamicFieldValue("freeitem0") == null ? null : detailDTO.GetDynamicFieldValue("freeitem0").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem1 = detailDTO.GetDynamicFieldValue("freeitem1") == null ? null : detailDTO.GetDynamicFieldValue("freeitem1").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem2 = detailDTO.GetDynamicFieldValue("freeitem2") == null ? null : detailDTO.GetDynamicFieldValue("freeitem2").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem3 = detailDTO.GetDynamicFieldValue("freeitem3") == null ? null : detailDTO.GetDynamicFieldValue("freeitem3").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem4 = detailDTO.GetDynamicFieldValue("freeitem4") == null ? null : detailDTO.GetDynamicFieldValue("freeitem4").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem5 = detailDTO.GetDynamicFieldValue("freeitem5") == null ? null : detailDTO.GetDynamicFieldValue("freeitem5").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem6 = detailDTO.GetDynamicFieldValue("freeitem6") == null ? null : detailDTO.GetDynamicFieldValue("freeitem6").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem7 = detailDTO.GetDynamicFieldValue("freeitem7") == null ? null : detailDTO.GetDynamicFieldValue("freeitem7").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem8 = detailDTO.GetDynamicFieldValue("freeitem8") == null ? null : detailDTO.GetDynamicFieldValue("freeitem8").ToString();
                miniProgramSaleDeliveryDetailVM.Freeitem9 = detailDTO.GetDynamicFieldValue("freeitem9") == null ? null : detailDTO.GetDynamicFieldValue("freeitem9").ToString();
                // Price is the discounted original-currency price, and a null price is formatted
                // as 0.
                miniProgramSaleDeliveryDetailVM.Price = SCMFormat.FormatPriceIsControlPriceValidDecimal(detailDTO.OrigDiscountPrice != null ? detailDTO.OrigDiscountPrice : 0).ToString();
                miniProgramSaleDeliveryDetailVM.TaxPrice = SCMFormat.FormatPriceIsControlPriceValidDecimal(detailDTO.OrigTaxPrice != null ? detailDTO.OrigTaxPrice : 0).ToString();
                miniProgramSaleDeliveryDetailVM.Amount = SCMFormat.FormatAmount(detailDTO.OrigDiscountAmount != null ? detailDTO.OrigDiscountAmount : 0).ToString();
                miniProgramSaleDeliveryDetailVM.TaxAmount = SCMFormat.FormatAmount(detailDTO.OrigTaxAmount != null ? detailDTO.OrigTaxAmount : 0).ToString();
            }
            return miniProgramSaleDeliveryDetailVM;
        }

    }
}
