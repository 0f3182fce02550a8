// Stand-in for Ufida.T.EAP.QueryExt.DTO.SearchStyle: the styles of a search plan (an enum; the names its callers give).
namespace Ufida.T.EAP.QueryExt.DTO
{
    public enum SearchStyle
    {
        Simple,
        Multi,
        Complex,
        Normal,
        Common,
        SearchLayout,
        Headquarters,
        Viriable,
        搜索方案,
        Passport,
        AdvanceQuery,
        unionSearch,
        左Like,
        QuerySchemeStyle,
        Configable,
        FixedAndOpen,
        dialog,
        Oneline,
        LOGIC,
        QueryPlan,
        SimpleSearch,
        NormalSearch,
        NoSysDefined,
        ReportSearch,
        ExecSearch,
        DetailGrid,
        ExtendedSearchStyle,
        QuickSearchStyle,
        UserDefined,
        SearchCondition,
        BillSearch,
    }
}
