/*
 * Shared helpers for checking sale rows against a lowest selling price.
 * IsNotNeedLowestPriceControl decides whether a detail row is exempt. GetLowestPriceExceeded asks
 * the price strategy service for the lowest price of the customer or department target and returns
 * how far the row price falls short of it. AddMessage writes one report row for a row that breaks
 * the rule, filling columns by position, so the caller's table must have matching columns in the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售存货最低售价控制公共BP
    /// </summary>
    public class SALowestPriceControlBP
    {
        #region --控制最低售价--

        /// <summary>
        /// Columns are filled by index: row number, inventory name and unit name, then a
        /// second-unit column only when AA_Unit has any multi-unit record, then two prices and the
        /// lowest price. Every price uses the account price precision; for example, precision 2
        /// gives format "f2", so 12.5 shows as "12.50".
        /// </summary>
        protected void AddMessage(DataTable table, int rowNumber, SaDetailDTO saleDetail, decimal? lowestPrice)
        {
            AccInformationDTO accountPricePrecision =
                (ServiceFactory.getService() as IAccountOptionService).GetAccountInfo(string.Empty, "PricePrecision");
            DataRow row = table.NewRow();
            row[0] = rowNumber.ToString();//行号
            row[1] = saleDetail.Inventory.Name;//存货名称
            row[2] = saleDetail.Unit.Name;//主计量单位
            int i = 3;
            var session = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            // This check must match how the caller built its columns, or every later index shifts
            // by one.
            if (session.findValue("select id from AA_Unit where isSingleUnit=0") != null)
            {
                if (saleDetail.Unit2 != null)
                {
                    row[i++] = saleDetail.Unit2.Name;//辅助计量单位
                }
                else
                {
                    row[i++] = null;//辅助计量单位
                }
            }
            session.close();
            if (SCMOption.HasMultiCurrency())//不启用多币种
            {
                // The prices and lowestPrice are read with .Value, so each must have a value here
                // or the call throws.
                row[i++] = saleDetail.DiscountPrice.Value.ToString("f" + accountPricePrecision.Value + string.Empty);//含税单价
                row[i++] = saleDetail.TaxPrice.Value.ToString("f" + accountPricePrecision.Value + string.Empty);//无税单价
            }
            else
            {
                row[i++] = saleDetail.OrigDiscountPrice.Value.ToString("f" + accountPricePrecision.Value + string.Empty);//原币含税单价
                row[i++] = saleDetail.OrigTaxPrice.Value.ToString("f" + accountPricePrecision.Value + string.Empty);//原币无税单价
            }
            row[i++] = lowestPrice.Value.ToString("f" + accountPricePrecision.Value + string.Empty);//最低销售价
            table.Rows.Add(row);
        }

        #region --判断本行是否需要管控最低售价--
        /// <summary>
        /// 判断销售发货单行明细是否满足最低售价管控条件，
        /// 如果满足则需要进行最低售价管控，
        /// 如果不满足则不需要进行最低售价管控
        /// </summary>
        /// <param name="detailDTo"></param>
        /// <returns></returns>
        public bool IsNotNeedLowestPriceControl(SaDetailDTO detailDTo)
        {
            string dsrSource = string.Empty;
            // DataSource is read as an enum item, and a missing value leaves the code empty.
            if (detailDTo.GetFieldValue("DataSource") != null)
            {
                dsrSource = ((EnumItem)detailDTo.GetFieldValue("DataSource")).Code;
            }
            // Only rows that are not gifts, not marked for deletion, allowed by the promotion rule
            // and without negative quantity reach the inner test; a null quantity also passes
            // because null < 0 is false. Such a row is exempt only when its source code is
            // DianShangTong and the option for that source is off. For example, a normal row from
            // another source returns false, so it is controlled. Every other row returns true at
            // the end.
            if (!detailDTo.IsPresent && (detailDTo.Status != DTOStatus.Delete)
                && PromotionHelper.IsControlLowPriceForPromotion(detailDTo)
                && !(detailDTo.Quantity < 0))
            {
                // 判断非赠品、非待删除、不是促销商品才需要判断
                return dsrSource == DataSource.DianShangTong.Code && !SaleOption.IsDSTNeedLowestPriceControl();
            }
            return true;
        }

        #endregion
        
        #region --计算单据行超过最低售价的差额--

        /// <summary>
        /// 返回差额值
        /// </summary>
        /// <param name="idDepartment"></param>
        /// <param name="departmentDTO"></param>
        /// <param name="idCustomer"></param>
        /// <param name="partnerDTO"></param>
        /// <param name="inventoryDTO"></param>
        /// <param name="unitDTO"></param>
        /// <returns></returns>
        public decimal? GetLowestPriceExceeded(object idDepartment, DepartmentDTO departmentDTO, object idCustomer, PartnerDTO partnerDTO, InventoryDTO inventoryDTO, UnitDTO unitDTO, decimal? rowComparePrice)
        {
            decimal? lowestPriceTemp = null;
            string compare = string.Empty;
            IPriceStrategyService _service = ServiceFactory.getService() as IPriceStrategyService;
            // The control target is derived from the customer and department ids and decides which
            // lowest price the service looks up.
            int lowestPriceControlPar = _service.GetLowestSalePriceTarget(idCustomer, idDepartment);

            // The result is the lowest price minus the row price. For example, lowest 10 with row
            // 8.5 gives 1.5 (short by 1.5), and row 12 gives -2. A null row price counts as 0.
            if (!_service.GetLowestSalePriceByTarget(departmentDTO
                , partnerDTO, inventoryDTO, unitDTO, lowestPriceControlPar
                , out lowestPriceTemp, out compare))
            {
                // When no lowest price is found the result is zero, the same value a row priced
                // exactly at its lowest price gets.
                return decimal.Zero;
            }

            // 最低售价价元不够
            return SCMFormat.FormatPrice(lowestPriceTemp.GetValueOrDefault() - rowComparePrice.GetValueOrDefault());
        }

        /// <summary>
        /// Works like the overload above but also passes the warehouse and batch to the service, so
        /// the lowest price can depend on them.
        /// </summary>
        public decimal? GetLowestPriceExceeded(object idDepartment, DepartmentDTO departmentDTO, object idCustomer, PartnerDTO partnerDTO, InventoryDTO inventoryDTO,
           UnitDTO unitDTO, decimal? rowComparePrice, Object idWareHouse, Object idBatchNumValue)
        {
            decimal? lowestPriceTemp = null;
            string compare = string.Empty;
            IPriceStrategyService _service = ServiceFactory.getService() as IPriceStrategyService;
            int lowestPriceControlPar = _service.GetLowestSalePriceTarget(idCustomer, idDepartment);

            if (!_service.GetLowestSalePriceByTarget(departmentDTO
                , partnerDTO, inventoryDTO, unitDTO, lowestPriceControlPar, idWareHouse
                , out lowestPriceTemp, out compare, idBatchNumValue))
            {
                return decimal.Zero;
            }

            // 最低售价价元不够
            return SCMFormat.FormatPrice(lowestPriceTemp.GetValueOrDefault() - rowComparePrice.GetValueOrDefault());
        }
        #endregion
        #endregion
    }
}
