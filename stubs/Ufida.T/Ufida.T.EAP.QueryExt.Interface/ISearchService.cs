// Stand-in for Ufida.T.EAP.QueryExt.Interface.ISearchService, which no part holds: written from its callers.
using System;
using Ufida.T.EAP.QueryExt.DTO;

namespace Ufida.T.EAP.QueryExt.Interface
{
    public interface ISearchService
    {
        SearchPlanInfo GetCurrentSearchPlan(string p0, object normal);

        string GetCurrentSearchPlanSQLWhere(string p0, object dialog);

        /// <summary>The plan of the ID, or null.</summary>
        SearchPlanInfo GetSearchPlanInfoByID(string planId);

        /// <summary>The items of the search of the ID.</summary>
        SearchItemCollection GetSearchItemListBySearchID(string searchId, string menuCode);

        /// <summary>The system's default plan for the search of the name, in the style, for the menu; null where there is none.</summary>
        SearchPlanInfo GetSystemDefaultSearchPlan(string searchName, SearchStyle style, string menuCode);

        string GetSearchPlanSQLWhere(object searchPlanInfoForMessage);

        Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo GetCurrentSearchPlan(string p0, Ufida.T.EAP.QueryExt.DTO.SearchStyle common, object userID);

        Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo GetSystemDefaultSearchPlan(string searchName, Ufida.T.EAP.QueryExt.DTO.SearchStyle searchStyple);

        string GetVoucherListSearchInfoName(object voucherType);

        Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo GetDefaultSearchPlan(string strSearchName, Ufida.T.EAP.QueryExt.DTO.SearchStyle lOGIC);
    }
}
