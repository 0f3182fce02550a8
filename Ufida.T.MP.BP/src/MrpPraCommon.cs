/*
 * Looks up a purchase price for a partner, inventory item, unit, quantity and date through the
 * price strategy service, scoped to the current user's marketing organisation. Both
 * GetPurchasePriceStrategy overloads follow the same steps: reset the out values, resolve the
 * services, call GetPurchasePrice, and copy the returned trace into the out values. They differ
 * only in how the date object becomes a DateTime. A false return means no trace came back, and the
 * out values then stay at an empty string and zero.
 */
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.DataStruct;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// MRP计算公用方法 
    /// 价格策略方法需要独立，不走BP，在销售和采购同时使用
    /// </summary>
    public static class MrpPraCommon
    {
        #region 获取价格策略服务
        /// <summary>
        /// 获取采购单价服务
        /// </summary>
        /// <param name="idpartner"></param>
        /// <param name="idinventory"></param>
        /// <param name="cgdate">日期</param>
        /// <param name="inventoryCount"></param>
        /// <param name="lastPrice"></param>
        /// <param name="discount"></param>
        /// <param name="unitPrice"></param>
        /// <param name="unitTaxPrice"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public static bool GetPurchasePriceStrategy(object idpartner, object idinventory, object idunit, decimal? inventoryCount, object cgdate,
            out decimal? lastPrice, out decimal? discount, out decimal? unitPrice, out decimal? unitTaxPrice, out string sourceType)
        {
            IPriceStrategyService priceStrategyService = ServiceFactory.getService<IPriceStrategyService>() as IPriceStrategyService;

            // These defaults are what a caller sees when the method returns false.
            sourceType = string.Empty;
            lastPrice = 0;
            discount = 0;
            unitPrice = 0;
            unitTaxPrice = 0;

            PriceTraceDTO priceTrace;

            // The current user's IdMarketingOrgan goes into the price lookup, so the result
            // depends on who is signed in.
            UserDTO user = ServiceFactory.getService<IUserService>().GetCurrentUser() as UserDTO;

            // Concatenating with an empty string turns a null cgdate into an empty string before
            // ToDateTime converts it.
            priceTrace = priceStrategyService.GetPurchasePrice(idpartner, idinventory, idunit, (cgdate + "").ToDateTime(), inventoryCount, user.IdMarketingOrgan);

            if (priceTrace == null)
            {
                return false;
            }

            sourceType = priceTrace.PriceSource;
            // lastPrice receives the trace's transaction price, not its unit price.
            lastPrice = priceTrace.TransactionPrice;
            discount = priceTrace.Discount;
            unitPrice = priceTrace.UnitPrice;
            unitTaxPrice = priceTrace.UnitTaxPrice;

            return true;
        }

        /// <summary>
        /// 根据策略项获取策略
        /// </summary>
        /// <param name="idpartner"></param>
        /// <param name="idinventory"></param>
        /// <param name="cgdate">日期</param>
        /// <param name="inventoryCount"></param>
        /// <param name="lastPrice"></param>
        /// <param name="discount"></param>
        /// <param name="unitPrice"></param>
        /// <param name="unitTaxPrice"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public static bool GetPurchasePriceStrategy(PriceStrategyDTO strategy, object idpartner, object idinventory, object idunit, decimal? inventoryCount, object cgdate,
            out decimal? lastPrice, out decimal? discount, out decimal? unitPrice, out decimal? unitTaxPrice, out string sourceType)
        {
            IPriceStrategyService priceStrategyService = ServiceFactory.getService<IPriceStrategyService>() as IPriceStrategyService;

            sourceType = string.Empty;
            lastPrice = 0;
            discount = 0;
            unitPrice = 0;
            unitTaxPrice = 0;

            PriceTraceDTO priceTrace;
            DateTime checkTime = DateTime.MinValue;
            // Unlike the other overload, this one uses TryParse, which leaves checkTime at
            // DateTime.MinValue when the date is null or cannot be parsed, and the lookup still
            // runs with that value.
            DateTime.TryParse(cgdate + "", out checkTime);

            UserDTO user = ServiceFactory.getService<IUserService>().GetCurrentUser() as UserDTO;

            priceTrace = priceStrategyService.GetPurchasePrice(idpartner, idinventory, idunit, checkTime, inventoryCount, user.IdMarketingOrgan);

            if (priceTrace == null)
            {
                return false;
            }

            sourceType = priceTrace.PriceSource;
            lastPrice = priceTrace.TransactionPrice;
            discount = priceTrace.Discount;
            unitPrice = priceTrace.UnitPrice;
            unitTaxPrice = priceTrace.UnitTaxPrice;

            return true;
        }
        #endregion 
    }
}
