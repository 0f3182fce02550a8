// Stand-in for Ufida.T.SA.BP.SaleDeliveryUnAccountedWarehouse (a delivery's lines from warehouses that keep no cost accounts): the warehouses' accounting settings are not here, so no warehouse is such a one.
namespace Ufida.T.SA.BP
{
    public static class SaleDeliveryUnAccountedWarehouse
    {
        /// <summary>Refuses lines that such a warehouse may not deliver: there are none here.</summary>
        public static void Valid(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
        }

        /// <summary>Clears the cost fields of such a warehouse's lines: there are none here.</summary>
        public static void DisposeCostField(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
        }
    }
}
