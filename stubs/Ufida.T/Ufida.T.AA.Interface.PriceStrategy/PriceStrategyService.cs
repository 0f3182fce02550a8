// Stand-in for the platform's price strategy service (IPriceStrategyService): keeps the highest purchase prices set
// for inventories in memory (SetHighestPurchasePrice is where the archive's price is set) and looks them up. Detail
// prices are generated for the agreement prices (AA_InventoryPrice, by their price type) that a condition chooses, into
// AA_InventoryPriceDetail; a price given as a formula is kept as its text (the formula engine isn't here). A sale price
// is the customer's agreement price, else the latest sale price (GetSalePrice); no promotion schemes are kept.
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

        /// <summary>The DTO name that a condition gives the agreement prices of each price type.</summary>
        private static readonly string[] PriceDTOs = { "CustomerInventoryPriceDTO", "VendorInventoryPriceDTO", "PartnerClassPriceDTO", "OutSourcedVendorInventoryPriceDTO" };

        public string GenerateDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden, DateTime dtStartDate, DateTime dtEndDate)
        {
            return Generate(priceType, wherePart, new[] { Tier(null, null, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden) }, dtStartDate, dtEndDate);
        }

        /// <summary>As above, a detail price for each of the grid's quantity tiers (quantityFloor, quantityCeiling,
        /// agreementPrice, agreementDiscount, transactionPrice).</summary>
        public string GenerateDetailPrice(int priceType, string wherePart, object dtoList, DateTime dtStartDate, DateTime dtEndDate)
        {
            var tiers = new List<object[]>();
            foreach (object item in dtoList as System.Collections.IEnumerable ?? new object[0])
            {
                var tier = Newtonsoft.Json.Linq.JObject.FromObject(item);
                Func<string, string> field = name => Convert.ToString(tier.GetValue(name, StringComparison.OrdinalIgnoreCase), System.Globalization.CultureInfo.InvariantCulture);
                tiers.Add(Tier(Number(field("quantityFloor")), Number(field("quantityCeiling")), field("agreementPrice"), null,
                    Number(field("agreementDiscount")) ?? 1m, field("transactionPrice"), null));
            }
            return Generate(priceType, wherePart, tiers, dtStartDate, dtEndDate);
        }

        public string GenerateCustomerDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden)
        {
            return Generate(priceType, wherePart, new[] { Tier(null, null, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden) }, null, null);
        }

        public string GenerateOutSourcedDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden, DateTime dtStartDate, DateTime dtEndDate)
        {
            return GenerateDetailPrice(priceType, wherePart, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden, dtStartDate, dtEndDate);
        }

        public string GenerateCustomerClassDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden)
        {
            return GenerateCustomerDetailPrice(priceType, wherePart, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden);
        }

        private static decimal? Number(string text)
        {
            decimal number;
            return decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number) ? (decimal?)number : null;
        }

        /// <summary>A detail's prices: the agreement price (a number, else its formula kept), the discount, and the
        /// transaction price (given, else the agreement price at the discount).</summary>
        private static object[] Tier(decimal? floor, decimal? ceiling, string price, string priceFormula, decimal discount, string transaction, string transactionFormula)
        {
            decimal? agreement = Number(price);
            decimal? deal = Number(transaction) ?? agreement * discount;
            return new object[] { floor, ceiling, agreement, agreement == null ? (string.IsNullOrEmpty(priceFormula) ? price : priceFormula) : null, discount, deal,
                Number(transaction) == null ? (string.IsNullOrEmpty(transactionFormula) ? null : transactionFormula) : null };
        }

        /// <summary>Replaces the detail prices of each agreement price of the type that the condition chooses with the
        /// tiers, effective between the dates (where given); empty when done.</summary>
        private static string Generate(int priceType, string wherePart, IEnumerable<object[]> tiers, DateTime? start, DateTime? end)
        {
            if (priceType < 0 || priceType >= PriceDTOs.Length)
            {
                throw new ArgumentException("No agreement prices of the type " + priceType + ".");
            }
            var session = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            string alias = PriceDTOs[priceType];
            var ids = session.findTable("select " + alias + ".id from AA_InventoryPrice " + alias + " where " + alias + ".pricetype = " + priceType + " and (" + wherePart + ")")
                .DataTable.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt64(r["id"])).ToArray();
            session.findTable("delete from AA_InventoryPriceDetail where idinventoryprice = any(@ids) returning id", new Dictionary<string, object> { { "@ids", ids } });
            foreach (object[] tier in tiers)
            {
                session.findTable("insert into AA_InventoryPriceDetail(idinventoryprice, quantityfloor, quantityceiling, agreementprice, agreementpriceformula, agreementdiscount, "
                    + "transactionprice, transactionpriceformula, effectivestartdate, effectiveenddate) select id, @floor::numeric, @ceiling::numeric, @price::numeric, @formula::varchar, @discount::numeric, @deal::numeric, "
                    + "@dealformula::varchar, @start::date, @end::date from AA_InventoryPrice where id = any(@ids) returning id",
                    new Dictionary<string, object>
                    {
                        { "@ids", ids }, { "@floor", tier[0] }, { "@ceiling", tier[1] }, { "@price", tier[2] }, { "@formula", tier[3] }, { "@discount", tier[4] },
                        { "@deal", tier[5] }, { "@dealformula", tier[6] }, { "@start", start.HasValue ? (object)start.Value.Date : null }, { "@end", end.HasValue ? (object)end.Value.Date : null },
                    });
            }
            return string.Empty;
        }

        public System.Collections.Generic.Dictionary<string, string> GetInventotyUnitBarCodeDic()
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO> GetSalePriceCommonBatchNew(System.Collections.Generic.List<Ufida.T.SA.DTO.PriceStrateryParameterDTO> lstPriceParam)
        {
            throw new NotImplementedException();
        }

        /// <summary>The promotion prices of the lines, by their keys: the promotion schemes aren't kept here, so none.</summary>
        public System.Collections.Generic.Dictionary<string, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO> GetPromotionPriceByBulk(Ufida.T.SA.DTO.QueryPromotionParameterDTO pm_promotion)
        {
            return new Dictionary<string, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO>();
        }

        /// <summary>The name of the price source (PriceLevelSource), or null.</summary>
        public dynamic getPriceStragegyName(string priceSource)
        {
            PriceLevelSource source = PriceLevelSource.Find(priceSource);
            return source == null ? null : source.Name;
        }

        /// <summary>The sale price of the inventory in the unit for the customer at the date and quantity: the customer's
        /// agreement price (AA_InventoryPrice of price type 0, its detail whose quantities and dates take them: the
        /// transaction price), else the inventory's latest sale price in the unit (SA_InventoryPriceTrace); null where
        /// neither is.</summary>
        private static Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO SalePrice(object customer, Ufida.T.AA.DTO.InventoryDTO inventory, object unit, DateTime voucherDate, decimal? quantity)
        {
            var session = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            long idInventory, idCustomer, idUnit;
            if (inventory == null || !long.TryParse(Convert.ToString((object)inventory.ID), out idInventory))
            {
                return null;
            }
            object partner = customer is Ufida.T.AA.DTO.PartnerDTO ? ((Ufida.T.AA.DTO.PartnerDTO)customer).ID : null;
            if (long.TryParse(Convert.ToString(partner), out idCustomer))
            {
                var agreed = session.findTable("select d.transactionprice, d.agreementprice, d.agreementdiscount from AA_InventoryPrice p join AA_InventoryPriceDetail d on d.idinventoryprice = p.id "
                    + "where p.pricetype = 0 and p.idpartner = @customer and p.idinventory = @inventory and d.transactionprice is not null "
                    + "and (d.quantityfloor is null or @quantity >= d.quantityfloor) and (d.quantityceiling is null or @quantity <= d.quantityceiling) "
                    + "and (d.effectivestartdate is null or d.effectivestartdate <= @date) and (d.effectiveenddate is null or d.effectiveenddate >= @date) order by d.id desc limit 1",
                    new Dictionary<string, object> { { "@customer", idCustomer }, { "@inventory", idInventory }, { "@quantity", quantity ?? 0m }, { "@date", voucherDate.Date } }).DataTable;
                if (agreed.Rows.Count > 0)
                {
                    decimal price = (decimal)agreed.Rows[0]["transactionprice"];
                    return new Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO { PriceSource = PriceLevelSource.CustomerPrice.Id, LastPrice = price, TransactionPrice = price,
                        UnitPrice = agreed.Rows[0]["agreementprice"] as decimal?, Discount = agreed.Rows[0]["agreementdiscount"] as decimal? };
                }
            }
            object idunit = unit is Ufida.T.AA.DTO.UnitDTO ? ((Ufida.T.AA.DTO.UnitDTO)unit).ID : unit;
            if (long.TryParse(Convert.ToString(idunit), out idUnit))
            {
                object latest = session.findTable("select latestsaleprice from SA_InventoryPriceTrace where idinventory = @inventory and idunit = @unit",
                    new Dictionary<string, object> { { "@inventory", idInventory }, { "@unit", idUnit } }).DataTable.Rows.Cast<System.Data.DataRow>().Select(r => r[0]).FirstOrDefault();
                if (latest is decimal)
                {
                    return new Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO { PriceSource = PriceLevelSource.LatestSalePrice.Id, LastPrice = (decimal)latest, UnitPrice = (decimal)latest };
                }
            }
            return null;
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

        /// <summary>The sale price (GetSalePrice) as a list of one, empty where there is none.</summary>
        public System.Collections.Generic.IList<Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO> GetSalePriceCommon(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, DateTime voucherDate, decimal quantity, object warehouseID, object batch, object p8, string iD, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO singleCashBackReturnDTO)
        {
            Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO price = SalePrice(customer, inventoryDTO, unitDTO, voucherDate, quantity);
            return price == null ? new List<Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO>() : new List<Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO> { price };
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

        /// <summary>The sale price of the inventory for the customer (SalePrice); department, organisation, warehouse and
        /// batch don't change it here.</summary>
        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, object voucherDate, decimal quantity, object idmarketingOrgan, string idwarehouse, object batch)
        {
            return SalePrice(customer, inventory, unit, Convert.ToDateTime(voucherDate ?? DateTime.Today), quantity);
        }

        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(Ufida.T.AA.DTO.DepartmentDTO department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, DateTime voucherDate, decimal? quantity, string idmarketingOrgan, string idwarehouse, object batch)
        {
            return SalePrice(customer, inventory, unit, voucherDate, quantity);
        }

        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(Ufida.T.AA.DTO.DepartmentDTO department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, object voucherDate, decimal? quantity, string idmarketingOrgan, string idwarehouse, object batch)
        {
            return SalePrice(customer, inventory, unit, Convert.ToDateTime(voucherDate ?? DateTime.Today), quantity);
        }
    }
}
