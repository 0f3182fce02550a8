// Stand-in for Ufida.T.MP.DTO.SourceTypeEnum, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public enum SourceTypeEnum
    {
        FromBomTree,
        FromProduce,
        FromStockRequest,
        FromForc,
        FromMo,
        SaleOrder,
        TargetHarvest,
        MultiIntoProduction,
        Subcontracting,
        Manufactor,
        ManuFactSchedule,
        AssignApply,
        KanbanSaleOrder,
        Order,
        Maker,
        Stock,
        PurchaseRequisition
    }
}
