// Stand-in for the platform's price strategy service (IPriceStrategyService): keeps the highest purchase prices set
// for inventories in memory (SetHighestPurchasePrice is where the archive's price is set) and looks them up.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class PriceStrategyService : IPriceStrategyService
    {
        private class HighestPrice
        {
            public object Partner, Inventory, Unit;
            public decimal Price;
            public bool TaxIncluded;
        }

        private readonly List<HighestPrice> highestPrices = new List<HighestPrice>();

        /// <summary>Sets the highest purchase price of the inventory in the unit, for the partner (null: for any partner).</summary>
        public void SetHighestPurchasePrice(object idPartner, object idInventory, object idUnit, decimal price, bool taxIncluded)
        {
            lock (highestPrices)
            {
                highestPrices.Add(new HighestPrice { Partner = idPartner, Inventory = idInventory, Unit = idUnit, Price = price, TaxIncluded = taxIncluded });
            }
        }

        private static bool Same(object a, object b)
        {
            return Convert.ToString(a) == Convert.ToString(b);
        }

        /// <summary>The highest purchase price set for the inventory and unit (for the partner where one is set for it,
        /// else for any partner), and its source: "01" a tax-included price, "02" a tax-excluded one. False where none is set.</summary>
        public bool GetHighestPurchasePrice(Ufida.T.AA.DTO.PartnerDTO partnerDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, out decimal? outHighPrice, out string priceSource)
        {
            lock (highestPrices)
            {
                HighestPrice found = highestPrices.LastOrDefault(p => Same(p.Inventory, inventoryDTO == null ? null : inventoryDTO.ID) && Same(p.Unit, unitDTO == null ? null : unitDTO.ID)
                    && (p.Partner == null || (partnerDTO != null && Same(p.Partner, partnerDTO.ID))));
                outHighPrice = found == null ? null : (decimal?)found.Price;
                priceSource = found == null ? null : (found.TaxIncluded ? "01" : "02");
                return found != null;
            }
        }

        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetPurchasePrice(object idpartner, object idinventory, object idunit, object p3, decimal? inventoryCount, object idMarketingOrgan)
        {
            throw new NotImplementedException();
        }

        public string GenerateDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden, DateTime dtStartDate, DateTime dtEndDate)
        {
            throw new NotImplementedException();
        }

        public string GenerateDetailPrice(int priceType, string wherePart, object dtoList, DateTime dtStartDate, DateTime dtEndDate)
        {
            throw new NotImplementedException();
        }

        public string GenerateCustomerDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden)
        {
            throw new NotImplementedException();
        }

        public string GenerateOutSourcedDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden, DateTime dtStartDate, DateTime dtEndDate)
        {
            throw new NotImplementedException();
        }

        public string GenerateCustomerClassDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, string> GetInventotyUnitBarCodeDic()
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO> GetSalePriceCommonBatchNew(System.Collections.Generic.List<Ufida.T.SA.DTO.PriceStrateryParameterDTO> lstPriceParam)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO> GetPromotionPriceByBulk(Ufida.T.SA.DTO.QueryPromotionParameterDTO pm_promotion)
        {
            throw new NotImplementedException();
        }

        public dynamic getPriceStragegyName(string priceSource)
        {
            throw new NotImplementedException();
        }

        private readonly List<HighestPrice> lowestSalePrices = new List<HighestPrice>();

        /// <summary>Sets the lowest sale price of the inventory in the unit, for the customer (null: for any customer).</summary>
        public void SetLowestSalePrice(object idCustomer, object idInventory, object idUnit, decimal price)
        {
            lock (lowestSalePrices)
            {
                lowestSalePrices.Add(new HighestPrice { Partner = idCustomer, Inventory = idInventory, Unit = idUnit, Price = price });
            }
        }

        /// <summary>Which lowest price applies: 1 the customer's own where one is set, else 0 the one for any customer.</summary>
        public int GetLowestSalePriceTarget(object idCustomer, object idDepartment)
        {
            lock (lowestSalePrices)
            {
                return idCustomer != null && lowestSalePrices.Any(p => p.Partner != null && Same(p.Partner, idCustomer)) ? 1 : 0;
            }
        }

        public Ufida.T.EAP.Data.UFTable FindInvPriceDTOValue(string p0)
        {
            throw new NotImplementedException();
        }

        public decimal? GetCustomerInventoryDiscount(object customer, Ufida.T.AA.DTO.InventoryDTO inventory)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO> GetSalePriceCommon(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, DateTime voucherDate, decimal quantity, object warehouseID, object batch, object p8, string iD, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO singleCashBackReturnDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>The lowest sale price set for the inventory and unit, for the customer where the target is 1, else for
        /// any customer; false where none is set.</summary>
        public bool GetLowestSalePriceByTarget(object departmentDTO, object partnerDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, int lowestPriceControlPar, out decimal? lowestPriceTemp, out string compare)
        {
            object idCustomer = partnerDTO is Ufida.T.AA.DTO.PartnerDTO ? (object)((Ufida.T.AA.DTO.PartnerDTO)partnerDTO).ID : null;
            lock (lowestSalePrices)
            {
                HighestPrice found = lowestSalePrices.LastOrDefault(p => Same(p.Inventory, inventoryDTO == null ? null : inventoryDTO.ID) && Same(p.Unit, unitDTO == null ? null : unitDTO.ID)
                    && (lowestPriceControlPar == 1 ? p.Partner != null && Same(p.Partner, idCustomer) : p.Partner == null));
                lowestPriceTemp = found == null ? null : (decimal?)found.Price;
                compare = found == null ? null : "<";
                return found != null;
            }
        }

        /// <summary>As above; the warehouse and batch don't change the lowest price here.</summary>
        public bool GetLowestSalePriceByTarget(object departmentDTO, object partnerDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, int lowestPriceControlPar, object idWareHouse, out decimal? lowestPriceTemp, out string compare, object idBatchNumValue)
        {
            return GetLowestSalePriceByTarget(departmentDTO, partnerDTO, inventoryDTO, unitDTO, lowestPriceControlPar, out lowestPriceTemp, out compare);
        }

        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, object voucherDate, decimal quantity, object idmarketingOrgan, string idwarehouse, object batch)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(Ufida.T.AA.DTO.DepartmentDTO department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, DateTime voucherDate, decimal? quantity, string idmarketingOrgan, string idwarehouse, object batch)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(Ufida.T.AA.DTO.DepartmentDTO department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, object voucherDate, decimal? quantity, string idmarketingOrgan, string idwarehouse, object batch)
        {
            throw new NotImplementedException();
        }
    }
}
