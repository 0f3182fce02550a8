// Stand-in for Ufida.T.EAP.Aop.ArchivesEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum ArchivesEnum
    {
        AccListWithYear,
        Subject,
        Inventory,
        Customer,
        Expense,
        Department,
        GroupCraccount,
        CashFlowPro,
        Area,
        Person,
        Project,
        Assets,
        AssetCards,
        WageClass,
        CpmCopartner,
        MarketingOrgan,
        CashDiscountSubject,
        CatalogTree,
        Warehouse,
        GoodsClass,
        PreAccountTask
    }
}
