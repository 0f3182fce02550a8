// Stand-in for Ufida.T.AA.Interface.PriceStrategy.PriceLevelSource, which no part holds: where a sale price comes from,
// each source an item of its Id (ID the same) and name. The price strategy here (PriceStrategyService.GetSalePrice)
// gives the customer's agreement price, else the latest sale price; the others are the sources that the callers name.
using System;
using System.Linq;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class PriceLevelSource
    {
        public static PriceLevelSource CustomerPrice { get; } = new PriceLevelSource("CustomerPrice", "客户协议价");
        public static PriceLevelSource LatestSalePrice { get; } = new PriceLevelSource("LatestSalePrice", "最新售价");
        public static PriceLevelSource SaleSingleUnit { get; } = new PriceLevelSource("SaleSingleUnit", "义售单价");
        public static PriceLevelSource MeasinventFactory { get; } = new PriceLevelSource("MeasinventFactory", "存货定价系数");
        public static PriceLevelSource MeasInventoryAndCustomerGrade { get; } = new PriceLevelSource("MeasInventoryAndCustomerGrade", "存货及客户价格等级定价系数");
        public static PriceLevelSource MeasInventoryAndCustomer { get; } = new PriceLevelSource("MeasInventoryAndCustomer", "存货及客户定价系数");
        public static PriceLevelSource MeasInventoryAndCustomerClass { get; } = new PriceLevelSource("MeasInventoryAndCustomerClass", "存货及客户分类定价系数");
        public static PriceLevelSource MeasInventoryCodeAndCustomerGrade { get; } = new PriceLevelSource("MeasInventoryCodeAndCustomerGrade", "存货编码及客户价格等级定价系数");
        public static PriceLevelSource MeasInvClsAndCustomerGrade { get; } = new PriceLevelSource("MeasInvClsAndCustomerGrade", "存货分类及客户价格等级定价系数");

        private PriceLevelSource(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string ID { get { return Id; } }
        public string Name { get; }

        /// <summary>The source of the Id, or null.</summary>
        public static PriceLevelSource Find(string id)
        {
            return typeof(PriceLevelSource).GetProperties().Where(p => p.PropertyType == typeof(PriceLevelSource)).Select(p => (PriceLevelSource)p.GetValue(null, null)).FirstOrDefault(s => s.Id == id);
        }
    }
}
