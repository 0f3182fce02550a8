/*
 * Turns one sale order into the response model a mini program displays. GetData builds a per-order
 * state dictionary with GetSaleOrderStateDic and passes it to Convert, which reads it by the
 * order's ID string, so both must key it the same way. GetSaleOrderStateDic runs six status
 * readers in a fixed order and joins their status values into one space-separated text; the other
 * dictionary entries are fixed values of empty text or 0. Convert copies header fields through
 * SCMFormat, resolves the voucher state name and the logistics network through services, and maps
 * each order line with ConvertDetail.
 */
using Lanmeria.T.MiniProgram.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Core;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.QueryFactory;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    public class SaleOrderMiniProgramAdapter: MiniProgramAdapter
    {
        /// <summary>
        /// 获取小程序状态数据
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public MiniProgramViewModelDataResponse GetData(SADTO dto)
        {
            // The argument is expected to be a SaleOrderDTO; the dictionary and the response are
            // both built from that one order.
            SaleOrderDTO saleOrderDTO = dto as SaleOrderDTO;
            Dictionary<string, Dictionary<string, object>> paramDicsValue = GetSaleOrderStateDic((SaleOrderDTO)dto);
            return Convert(saleOrderDTO, paramDicsValue);
        }

        /// <summary>
        /// 获取 Grid 要显示的执行状态
        /// </summary>
        /// <param name="dto"></param>
        /// <returns>Tup1   :订单状态
        ///          Tup2   :SaleOutState
        ///          Tup3   :SaleInvoiceState
        ///          Tup4   :totalquantity
        ///          Tup5   :totalSaleOutQuantity
        ///          Tup6   :notSaleOutQuantity
        ///          Tup7   :saleInvoiceVoucherCode
        ///          Tup8   :saleInvoiceVoucherNo
        /// </returns>
        private Dictionary<string, Dictionary<string, object>> GetSaleOrderStateDic(SaleOrderDTO dto)
        {
            string showDetail = string.Empty;

            // The template list from GetShowMiniProgramTemplate is given to each reader as
            // TemplateInfo, which readers such as SaleOrderInvoiceInfo check before returning
            // anything.
            SaleOrderExecuteTemplate executeTemplate = new SaleOrderExecuteTemplate();
            IList<string> templatesign = executeTemplate.GetShowMiniProgramTemplate();
            IList<string> excuteState = new List<string>();

            IList<IOrderShareVoucherInfo> infoReader = new List<IOrderShareVoucherInfo>();
            infoReader.Add(new SaleOrderDeliveryInfo());
            infoReader.Add(new SaleOrderReceiveInfo());
            infoReader.Add(new SaleOrderSaleOutInfo());
            infoReader.Add(new SaleOrderMPInfo());
            infoReader.Add(new SaleOrderPurchaseInfo());
            // IsGetFollowState is never set on these readers, so SaleOrderInvoiceInfo keeps its
            // follow flag false and returns only its status value, without invoice codes.
            infoReader.Add(new SaleOrderInvoiceInfo());
            //暂存
            if (dto.VoucherState != null && dto.VoucherState.Id == "181")
            {
                excuteState.Add(dto.VoucherState.Name);
            }
            else
            {
                excuteState.Add(dto.VoucherState != null ? dto.VoucherState.Name : string.Empty);
                foreach (IOrderShareVoucherInfo reader in infoReader)
                {
                    reader.TemplateInfo = templatesign;
                    MBState info = reader.FindInfo(dto);
                    if (info != null)
                    {
                        excuteState.Add(info.StateValue);
                    }
                }
            }

            // excuteState always holds at least the first entry, so Aggregate never gets an empty
            // list. For example, ["S", "部分开票"] gives "S 部分开票"; a missing state name gives a
            // leading space.
            showDetail = excuteState.Aggregate((a, b) => a + " " + b);

            var soDicsValue = new Dictionary<string, Dictionary<string, object>>();

            #region 设置Dictionary
            // The dictionary was created just above, so the order's single entry is always added;
            // its quantity fields are int 0, and its invoice code and number are 0 as well.
            if (!soDicsValue.ContainsKey(dto.ID.ToString()))
            {
                Dictionary<string, object> innerDic = new Dictionary<string, object>();
                innerDic.Add("voucherState", showDetail);
                innerDic.Add("SaleOutState", string.Empty); //发货状态
                innerDic.Add("SaleInvoiceState", string.Empty); //开票状态
                innerDic.Add("totalquantity", 0);
                innerDic.Add("totalSaleOutQuantity", 0);
                innerDic.Add("notSaleOutQuantity", 0);
                innerDic.Add("saleInvoiceVoucherCode", 0);//发票单号
                innerDic.Add("saleInvoiceVoucherNo", 0);//发票号
                soDicsValue.Add(dto.ID.ToString(), innerDic);
            }
            #endregion

            return soDicsValue;
        }

        public MiniProgramViewModelDataResponse Convert(SaleOrderDTO saleOrderDTO, Dictionary<string, Dictionary<string, object>> paramDicsValue)
        {
            // Turns DiscountRate into the percentage shown: a rate of 0.95 gives 95 before
            // FormatAmount, and then "%" is appended.
            int decimalLength = 100;
            //返回值Model
            MiniProgramViewModelDataResponse value = new MiniProgramViewModelDataResponse();
            if (saleOrderDTO != null)
            {
                value.VoucherTypeName = "销售订单";

                value.VoucherDate = SCMFormat.FormatDate(saleOrderDTO.VoucherDate);
                // VoucherStateName here is the enum item's name for the state Id. It is copied
                // into VoucherAuditState below before being overwritten with the joined execution
                // text, so that order of steps must be kept.
                if (saleOrderDTO.VoucherState != null && !string.IsNullOrEmpty(saleOrderDTO.VoucherState.Id))
                {
                    var voucherState = ServiceFactory.getService<IEnumService>().getEnumItem(saleOrderDTO.VoucherState.Id);
                    if (voucherState != null)
                    {
                        value.VoucherStateName = voucherState.Name;
                    }
                }

                // DateTime.MinValue marks an order with no audit date, and then VoucherAuditedDate
                // is left unset.
                if (saleOrderDTO.AuditedDate != DateTime.MinValue)
                {
                    value.VoucherAuditedDate = SCMFormat.FormatDate(saleOrderDTO.AuditedDate);
                }

                value.VoucherAuditState = value.VoucherStateName;
                value.VoucherSaleOutState = paramDicsValue[saleOrderDTO.ID.ToString()]["SaleOutState"].ToString();
                value.VoucherSaleInvoiceState = paramDicsValue[saleOrderDTO.ID.ToString()]["SaleInvoiceState"].ToString();
                value.VoucherStateName = paramDicsValue[saleOrderDTO.ID.ToString()]["voucherState"].ToString();
                // The stored values go to text and back to decimal so that int and decimal entries
                // both convert; with the fixed values from GetSaleOrderStateDic all three format
                // 0.
                value.TotalQuantity = SCMFormat.FormatQuantity(System.Convert.ToDecimal(paramDicsValue[saleOrderDTO.ID.ToString()]["totalquantity"].ToString())).ToString();
                value.TotalSaleOutQuantity = SCMFormat.FormatQuantity(System.Convert.ToDecimal(paramDicsValue[saleOrderDTO.ID.ToString()]["totalSaleOutQuantity"].ToString())).ToString();
                value.NotSaleOutQuantity = SCMFormat.FormatQuantity(System.Convert.ToDecimal(paramDicsValue[saleOrderDTO.ID.ToString()]["notSaleOutQuantity"].ToString())).ToString();
                value.SaleInvoiceVoucherCode = paramDicsValue[saleOrderDTO.ID.ToString()]["saleInvoiceVoucherCode"].ToString();
                value.SaleInvoiceVoucherNo = paramDicsValue[saleOrderDTO.ID.ToString()]["saleInvoiceVoucherNo"].ToString();
                value.VoucherCode = saleOrderDTO.Code;
                // A null amount is formatted as 0 instead of being passed on as null.
                value.Amount = SCMFormat.FormatAmount(saleOrderDTO.OrigAmount == null ? 0 : saleOrderDTO.OrigAmount).ToString();
                value.TaxAmount = SCMFormat.FormatAmount(saleOrderDTO.OrigTaxAmount == null ? 0 : saleOrderDTO.OrigTaxAmount).ToString();
                value.LogisticsCode = saleOrderDTO.TransDocNo;
                value.TransDocNo = saleOrderDTO.DeliveryCode;
                value.DiscountAmount = SCMFormat.FormatAmount(saleOrderDTO.DiscountRate == null ? 0 : saleOrderDTO.DiscountRate * decimalLength).ToString() + "%";
                var logisticsNetwork = saleOrderDTO.LogisticsNetwork;
                // The logistics network is fetched by IdLogisticsNetwork only when the DTO does
                // not already carry it; with neither, LogisticsNetworkName stays unset.
                if (logisticsNetwork == null && saleOrderDTO.IdLogisticsNetwork != null)
                {
                    logisticsNetwork = ServiceFactory.getService<ILogisticsNetworkService>().FindById(saleOrderDTO.IdLogisticsNetwork);
                }
                if (logisticsNetwork != null)
                {
                    value.LogisticsNetworkName = logisticsNetwork.Name;
                }
                value.TransVehicleInfo = saleOrderDTO.TransVehicleInfo;
                value.TransDriverPhone = saleOrderDTO.TransDriverPhone;
                value.TransDriverPhone = saleOrderDTO.TransDriverPhone;
                value.CustomerMemo = saleOrderDTO.CustomerMemo;
                // Detail rows are added only when lines exist; with none, the detail list is left
                // as the response object was built.
                if (saleOrderDTO.SaleOrderDetails!=null && saleOrderDTO.SaleOrderDetails.Count>0)
                {
                    if (value.MiniProgramViewModelDetailResponses == null)
                    {
                        value.MiniProgramViewModelDetailResponses = new List<MiniProgramViewModelDetailResponse>();
                    }

                    foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
                    {
                        value.MiniProgramViewModelDetailResponses.Add(ConvertDetail(detailDTO));
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Maps one order line to a display row. A null line yields an empty row, and Unit must be
        /// set because its name is appended to the quantity.
        /// </summary>
        private MiniProgramViewModelDetailResponse ConvertDetail(SaleOrderDetailDTO detailDTO)
        {
            var detailViewModel = new MiniProgramViewModelDetailResponse();
            if (detailDTO != null)
            {
                if (detailDTO.Inventory != null)
                {
                    // Code 001 and name Pen give "【001】Pen"; without an inventory these two fields
                    // stay unset.
                    detailViewModel.InventoryCodeName = "【" + detailDTO.Inventory.Code + "】" + detailDTO.Inventory.Name;
                    detailViewModel.InventorySpecification = detailDTO.Inventory.Specification;
                }
                detailViewModel.Quantity = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(detailDTO.Quantity == null ? 0 : detailDTO.Quantity).ToString() + detailDTO.Unit.Name;
                // Each of the ten free items stays null when its dynamic field is missing and
                // otherwise becomes its text.
                detailViewModel.Freeitem0 = detailDTO.GetDynamicFieldValue("freeitem0") == null ? null : detailDTO.GetDynamicFieldValue("freeitem0").ToString();
                detailViewModel.Freeitem1 = detailDTO.GetDynamicFieldValue("freeitem1") == null ? null : detailDTO.GetDynamicFieldValue("freeitem1").ToString();
                detailViewModel.Freeitem2 = detailDTO.GetDynamicFieldValue("freeitem2") == null ? null : detailDTO.GetDynamicFieldValue("freeitem2").ToString();
                detailViewModel.Freeitem3 = detailDTO.GetDynamicFieldValue("freeitem3") == null ? null : detailDTO.GetDynamicFieldValue("freeitem3").ToString();
                detailViewModel.Freeitem4 = detailDTO.GetDynamicFieldValue("freeitem4") == null ? null : detailDTO.GetDynamicFieldValue("freeitem4").ToString();
                detailViewModel.Freeitem5 = detailDTO.GetDynamicFieldValue("freeitem5") == null ? null : detailDTO.GetDynamicFieldValue("freeitem5").ToString();
                detailViewModel.Freeitem6 = detailDTO.GetDynamicFieldValue("freeitem6") == null ? null : detailDTO.GetDynamicFieldValue("freeitem6").ToString();
                detailViewModel.Freeitem7 = detailDTO.GetDynamicFieldValue("freeitem7") == null ? null : detailDTO.GetDynamicFieldValue("freeitem7").ToString();
                detailViewModel.Freeitem8 = detailDTO.GetDynamicFieldValue("freeitem8") == null ? null : detailDTO.GetDynamicFieldValue("freeitem8").ToString();
                detailViewModel.Freeitem9 = detailDTO.GetDynamicFieldValue("freeitem9") == null ? null : detailDTO.GetDynamicFieldValue("freeitem9").ToString();
                // Price and Amount use the discounted original-currency values; a null in any of
                // these four becomes 0 before formatting.
                detailViewModel.Price = SCMFormat.FormatPriceIsControlPriceValidDecimal(detailDTO.OrigDiscountPrice == null ? 0 : detailDTO.OrigDiscountPrice).ToString();
                detailViewModel.TaxPrice = SCMFormat.FormatPriceIsControlPriceValidDecimal(detailDTO.OrigTaxPrice == null ? 0 : detailDTO.OrigTaxPrice).ToString();
                detailViewModel.Amount = SCMFormat.FormatAmount(detailDTO.OrigDiscountAmount == null ?0:detailDTO.OrigDiscountAmount).ToString();
                detailViewModel.TaxAmount = SCMFormat.FormatAmount(detailDTO.OrigTaxAmount == null ? 0 : detailDTO.OrigTaxAmount).ToString();
            }
            return detailViewModel;
        }
    }
}
