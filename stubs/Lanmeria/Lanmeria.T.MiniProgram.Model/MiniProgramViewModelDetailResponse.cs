// Stand-in for Lanmeria.T.MiniProgram.Model.MiniProgramViewModelDetailResponse, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.T.MiniProgram.Model
{
    public class MiniProgramViewModelDetailResponse
    {
        public string InventoryCodeName { get; set; }
        public dynamic InventorySpecification { get; set; }
        public dynamic Quantity { get; set; }
        public dynamic Freeitem0 { get; set; }
        public dynamic Freeitem1 { get; set; }
        public dynamic Freeitem2 { get; set; }
        public dynamic Freeitem3 { get; set; }
        public dynamic Freeitem4 { get; set; }
        public dynamic Freeitem5 { get; set; }
        public dynamic Freeitem6 { get; set; }
        public dynamic Freeitem7 { get; set; }
        public dynamic Freeitem8 { get; set; }
        public dynamic Freeitem9 { get; set; }
        public string Price { get; set; }
        public string TaxPrice { get; set; }
        public string Amount { get; set; }
        public string TaxAmount { get; set; }
        public string InventoryDefaultImageUrl { get; set; }
        public string InventoryCode { get; set; }
        public string InventoryName { get; set; }
        public List<dynamic> DynamicPropertyKeys { get; set; }
        public dynamic DynamicPropertyValues { get; set; }
    }
}
