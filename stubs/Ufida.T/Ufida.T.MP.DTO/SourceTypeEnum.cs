// Stand-in for Ufida.T.MP.DTO.SourceTypeEnum, which no part holds: written from its callers. A run's source goes by
// several names along its path (the PRA wizard gives Order or Maker, the algorithm takes FromForc or FromMo, the
// inventory lines' factory FromBomTree or FromProduce, the update-back SaleOrder or ManuFactSchedule, the PRA results'
// source trace Manufactor): each set names one value.

namespace Ufida.T.MP.DTO
{
    public enum SourceTypeEnum
    {
        FromBomTree,
        FromProduce,
        FromStockRequest,
        FromForc = FromBomTree,
        FromMo = FromProduce,
        SaleOrder = FromBomTree,
        TargetHarvest = 3,
        MultiIntoProduction,
        Subcontracting,
        Manufactor = FromProduce,
        ManuFactSchedule = FromProduce,
        AssignApply = 6,
        KanbanSaleOrder,
        Order = FromBomTree,
        Maker = FromProduce,
        Stock = 8,
        PurchaseRequisition
    }
}
