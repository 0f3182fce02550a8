// Stand-in for the platform's search service (ISearchService): search plans and the items of each search, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;

namespace Ufida.T.EAP.QueryExt.Service
{
    public class SearchService : ISearchService
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, SearchPlanInfo> plans = new Dictionary<string, SearchPlanInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, SearchItemCollection> items = new Dictionary<string, SearchItemCollection>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> systemDefaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Keeps a plan; where it is the system's, it becomes the default of its search and style for the menu.</summary>
        public void SavePlan(SearchPlanInfo plan, bool isSystemDefault, string menuCode)
        {
            lock (sync)
            {
                plans[plan.ID] = plan;
                if (isSystemDefault)
                {
                    systemDefaults[DefaultKey(plan.SearchInfo.Name, plan.SearchStyle, menuCode)] = plan.ID;
                }
            }
        }

        /// <summary>Keeps the items of a search.</summary>
        public void SaveItems(string searchId, SearchItemCollection searchItems)
        {
            lock (sync)
            {
                items[searchId] = searchItems;
            }
        }

        public SearchPlanInfo GetSearchPlanInfoByID(string planId)
        {
            lock (sync)
            {
                SearchPlanInfo plan;
                return planId != null && plans.TryGetValue(planId, out plan) ? plan : null;
            }
        }

        public SearchItemCollection GetSearchItemListBySearchID(string searchId, string menuCode)
        {
            lock (sync)
            {
                SearchItemCollection found;
                var list = new SearchItemCollection();
                if (searchId != null && items.TryGetValue(searchId, out found))
                {
                    list.AddRange(found);
                }
                return list;
            }
        }

        public SearchPlanInfo GetSystemDefaultSearchPlan(string searchName, SearchStyle style, string menuCode)
        {
            lock (sync)
            {
                string planId;
                return systemDefaults.TryGetValue(DefaultKey(searchName, style, menuCode), out planId) ? GetSearchPlanInfoByID(planId) : null;
            }
        }

        private readonly Dictionary<string, SearchPlanInfo> currentPlans = new Dictionary<string, SearchPlanInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Keeps the plan as its user's current plan of the search and style.</summary>
        public void SavePlanAsCurrent(string searchName, SearchStyle style, SearchPlanInfo plan)
        {
            lock (sync)
            {
                plans[plan.ID] = plan;
                currentPlans[DefaultKey(searchName, style, plan.UserID)] = plan;
            }
        }

        /// <summary>The signed-in user's current plan of the search and style, or null.</summary>
        public SearchPlanInfo GetCurrentSearchPlan(string p0, object normal)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return normal is SearchStyle ? GetCurrentSearchPlan(p0, (SearchStyle)normal, user != null ? user.UserID : null) : null;
        }

        /// <summary>The condition of the signed-in user's current plan of the search and style (1=1 where there is none).</summary>
        public string GetCurrentSearchPlanSQLWhere(string p0, object dialog)
        {
            return GetSearchPlanSQLWhere(GetCurrentSearchPlan(p0, dialog));
        }

        private static string DefaultKey(string searchName, SearchStyle style, string menuCode)
        {
            return searchName + "|" + style + "|" + (menuCode ?? string.Empty);
        }

        /// <summary>The condition of the plan's items that hold a value ("field = 'v'", both ends as "field between 'a' and
        /// 'b'"), joined with and; 1=1 where none holds one.</summary>
        public string GetSearchPlanSQLWhere(object searchPlanInfoForMessage)
        {
            var plan = searchPlanInfoForMessage as SearchPlanInfo;
            var conditions = new List<string>();
            foreach (SearchPlanItem item in plan != null ? plan.SearchPlanItems : new SearchPlanItemCollection())
            {
                string begin = item.BeginValue;
                string end = Convert.ToString((object)item.EndValue);
                if (item.SearchItem == null || string.IsNullOrEmpty(begin))
                {
                    continue;
                }
                conditions.Add(item.SearchItem.FieldName + (string.IsNullOrEmpty(end) ? " = " + Quote(begin) : " between " + Quote(begin) + " and " + Quote(end)));
            }
            return conditions.Count == 0 ? "1=1" : string.Join(" and ", conditions);
        }

        private static string Quote(string value)
        {
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>The user's current plan of the search and style; where the user has none, a plan of the search's
        /// definition (Appserver/config/Search/{name}.xml: its items, each holding its Default), else null.</summary>
        public Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo GetCurrentSearchPlan(string p0, Ufida.T.EAP.QueryExt.DTO.SearchStyle common, object userID)
        {
            lock (sync)
            {
                SearchPlanInfo plan;
                return currentPlans.TryGetValue(DefaultKey(p0, common, userID as string), out plan) ? plan : DefinedPlan(p0, common, userID as string);
            }
        }

        private static SearchPlanInfo DefinedPlan(string searchName, SearchStyle style, string userID)
        {
            string path = searchName != null && System.Text.RegularExpressions.Regex.IsMatch(searchName, "^[A-Za-z0-9_]+$") ? Ufida.T.EAP.Aop.AppserverConfig.Path("Search", searchName + ".xml") : null;
            if (path == null || !System.IO.File.Exists(path))
            {
                return null;
            }
            var plan = new SearchPlanInfo { ID = searchName, PlanName = searchName, SearchStyle = style, UserID = userID, SearchInfo = new SearchInfo { Name = searchName } };
            foreach (var item in System.Xml.Linq.XDocument.Load(path).Root.Elements("Item"))
            {
                string value = (string)item.Attribute("Default") ?? string.Empty;
                plan.SearchPlanItems.Add(new SearchPlanItem { SearchItem = new SearchItem { FieldName = (string)item.Attribute("FieldName"), BeginDefault = value }, BeginValue = string.Empty, BeginText = value, OrderNum = plan.SearchPlanItems.Count });
            }
            return plan;
        }

        /// <summary>The system's default plan of the search in the style (for no menu); null where there is none.</summary>
        public Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo GetSystemDefaultSearchPlan(string searchName, Ufida.T.EAP.QueryExt.DTO.SearchStyle searchStyple)
        {
            return GetSystemDefaultSearchPlan(searchName, searchStyple, null);
        }

        public string GetVoucherListSearchInfoName(object voucherType)
        {
            throw new NotImplementedException();
        }

        /// <summary>The default plan of the search in the style: the signed-in user's current plan, else the system's
        /// default (for no menu); null where there is neither.</summary>
        public Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo GetDefaultSearchPlan(string strSearchName, Ufida.T.EAP.QueryExt.DTO.SearchStyle lOGIC)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return GetCurrentSearchPlan(strSearchName, lOGIC, user != null ? user.UserID : null) ?? GetSystemDefaultSearchPlan(strSearchName, lOGIC, null);
        }
    }
}
