// Stand-in for Ufida.T.AA.Interface.PriceStrategy.IPriceStrategyService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public interface IPriceStrategyService
    {
        bool GetHighestPurchasePrice(Ufida.T.AA.DTO.PartnerDTO partnerDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, out decimal? outHighPrice, out string priceSource);

        Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetPurchasePrice(object idpartner, object idinventory, object idunit, object p3, decimal? inventoryCount, object idMarketingOrgan);

        string GenerateDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden, DateTime dtStartDate, DateTime dtEndDate);

        string GenerateDetailPrice(int priceType, string wherePart, object dtoList, DateTime dtStartDate, DateTime dtEndDate);

        string GenerateCustomerDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden);

        string GenerateOutSourcedDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden, DateTime dtStartDate, DateTime dtEndDate);

        string GenerateCustomerClassDetailPrice(int priceType, string wherePart, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice, string transactionPriceHidden);

        System.Collections.Generic.Dictionary<string, string> GetInventotyUnitBarCodeDic();

        System.Collections.Generic.Dictionary<string, Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO> GetSalePriceCommonBatchNew(System.Collections.Generic.List<Ufida.T.SA.DTO.PriceStrateryParameterDTO> lstPriceParam);

        System.Collections.Generic.Dictionary<string, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO> GetPromotionPriceByBulk(Ufida.T.SA.DTO.QueryPromotionParameterDTO pm_promotion);

        dynamic getPriceStragegyName(string priceSource);

        int GetLowestSalePriceTarget(object idCustomer, object idDepartment);

        Ufida.T.EAP.Data.UFTable FindInvPriceDTOValue(string p0);

        decimal? GetCustomerInventoryDiscount(object customer, Ufida.T.AA.DTO.InventoryDTO inventory);

        System.Collections.Generic.IList<Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO> GetSalePriceCommon(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, DateTime voucherDate, decimal quantity, object warehouseID, object batch, object p8, string iD, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO singleCashBackReturnDTO);

        bool GetLowestSalePriceByTarget(object departmentDTO, object partnerDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, int lowestPriceControlPar, out decimal? lowestPriceTemp, out string compare);

        bool GetLowestSalePriceByTarget(object departmentDTO, object partnerDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, int lowestPriceControlPar, object idWareHouse, out decimal? lowestPriceTemp, out string compare, object idBatchNumValue);

        Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, object voucherDate, decimal quantity, object idmarketingOrgan, string idwarehouse, object batch);

        Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(Ufida.T.AA.DTO.DepartmentDTO department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, DateTime voucherDate, decimal? quantity, string idmarketingOrgan, string idwarehouse, object batch);

        Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetSalePrice(Ufida.T.AA.DTO.DepartmentDTO department, object customer, Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, object voucherDate, decimal? quantity, string idmarketingOrgan, string idwarehouse, object batch);
    }
}
