// Stand-in for the platform's search service (ISearchService): the searches shipped under Appserver/config/Search (their
// items, and each one's system default plan), and each user's plans, kept in memory under numbered ids.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;

namespace Ufida.T.EAP.QueryExt.Service
{
    public class SearchService : ISearchService
    {
        private readonly object sync = new object();
        // Every plan by its id (as text): the system's (no UserID) and the users'.
        private readonly Dictionary<string, SearchPlanInfo> plans = new Dictionary<string, SearchPlanInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, SearchItemCollection> items = new Dictionary<string, SearchItemCollection>(StringComparer.OrdinalIgnoreCase);
        // The system default plan of each shipped search, by its name.
        private readonly Dictionary<string, SearchPlanInfo> systemDefaults = new Dictionary<string, SearchPlanInfo>(StringComparer.OrdinalIgnoreCase);
        private int lastId;
        private bool loaded;

        /// <summary>Reads the shipped searches once: a search's id is its name; its items are numbered in their order; its
        /// default plan shows them all (no value given: empty), under the id that the definition's PlanID gives, else the next
        /// free number.</summary>
        private void Load()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            string folder = Ufida.T.EAP.Aop.AppserverConfig.Path("Search");
            var roots = (System.IO.Directory.Exists(folder) ? System.IO.Directory.GetFiles(folder, "*.xml") : new string[0])
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => XDocument.Load(f).Root).ToList();
            lastId = roots.Select(r => (int?)r.Attribute("PlanID") ?? 0).DefaultIfEmpty(0).Max();
            foreach (XElement root in roots)
            {
                var search = new SearchInfo { ID = (string)root.Attribute("Name"), Name = (string)root.Attribute("Name") };
                var list = new SearchItemCollection();
                foreach (XElement element in root.Elements("Item"))
                {
                    string field = (string)element.Attribute("FieldName");
                    list.Add(new SearchItem
                    {
                        ID = list.Count + 1,
                        OrderNum = list.Count + 1,
                        FieldName = field,
                        FieldTitle = (string)element.Attribute("Title") ?? field,
                        CanFilterSearch = true,
                        CtrlInfo = new SearchItemCtrlInfo { ControlType = (string)element.Attribute("ControlType"), EnumName = (string)element.Attribute("EnumName") }
                    });
                }
                items[search.ID] = list;
                var plan = new SearchPlanInfo { ID = (int?)root.Attribute("PlanID") ?? ++lastId, PlanName = search.Name, SearchInfo = search, MaxItemCount = list.Count };
                plan.SearchPlanItems.AddRange(list.Select(i => new SearchPlanItem { SearchItem = i, OrderNum = i.OrderNum, BeginValue = string.Empty }));
                plans[IdOf(plan)] = plan;
                systemDefaults[search.Name] = plan;
            }
        }

        /// <summary>A copy of a kept plan (its items copied too), so that what a caller changes reaches the service only
        /// when saved.</summary>
        private static SearchPlanInfo Copy(SearchPlanInfo plan)
        {
            if (plan == null)
            {
                return null;
            }
            var copy = (SearchPlanInfo)Clone(plan);
            copy.SearchPlanItems = new SearchPlanItemCollection();
            copy.SearchPlanItems.AddRange(plan.SearchPlanItems.Select(i => (SearchPlanItem)Clone(i)));
            return copy;
        }

        private static object Clone(object value)
        {
            return typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(value, null);
        }

        private static string IdOf(SearchPlanInfo plan)
        {
            return Convert.ToString((object)plan.ID);
        }

        private static string CurrentUserID()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user != null ? user.UserID : null;
        }

        /// <summary>The plan of the id: a system plan, or one of the signed-in user's; null for any other.</summary>
        public SearchPlanInfo GetSearchPlanInfoByID(string planId)
        {
            lock (sync)
            {
                Load();
                SearchPlanInfo plan;
                return planId != null && plans.TryGetValue(planId, out plan) && (plan.UserID == null || plan.UserID == CurrentUserID())
                    ? Copy(plan) : null;
            }
        }

        public SearchItemCollection GetSearchItemListBySearchID(string searchId, string menuCode)
        {
            lock (sync)
            {
                Load();
                SearchItemCollection found;
                var list = new SearchItemCollection();
                if (searchId != null && items.TryGetValue(searchId, out found))
                {
                    list.AddRange(found);
                }
                return list;
            }
        }

        /// <summary>The system default plan of the shipped search of the name (one for every style and menu), or null.</summary>
        public SearchPlanInfo GetSystemDefaultSearchPlan(string searchName, SearchStyle style, string menuCode)
        {
            lock (sync)
            {
                Load();
                SearchPlanInfo plan;
                return searchName != null && systemDefaults.TryGetValue(searchName, out plan) ? Copy(plan) : null;
            }
        }

        private readonly Dictionary<string, SearchPlanInfo> currentPlans = new Dictionary<string, SearchPlanInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Keeps the plan as its user's current plan of the search and style. A plan that is not yet the user's
        /// own (no number, or a number that another's plan holds) becomes a new plan of the user's, under the next number.</summary>
        public void SavePlanAsCurrent(string searchName, SearchStyle style, SearchPlanInfo plan)
        {
            lock (sync)
            {
                Load();
                SearchPlanInfo kept;
                if (!(plan.ID is int) || (plans.TryGetValue(IdOf(plan), out kept) && kept.UserID != plan.UserID))
                {
                    plan.ID = ++lastId;
                }
                kept = Copy(plan);
                plans[IdOf(kept)] = kept;
                currentPlans[DefaultKey(searchName, style, plan.UserID)] = kept;
            }
        }

        /// <summary>The signed-in user's current plan of the search and style; where the user has none, the search's system
        /// default plan (the pages read it without a check); null where there is neither.</summary>
        public SearchPlanInfo GetCurrentSearchPlan(string p0, object normal)
        {
            return normal is SearchStyle ? GetDefaultSearchPlan(p0, (SearchStyle)normal) : null;
        }

        /// <summary>The condition of the signed-in user's current plan of the search and style (1=1 where there is none).</summary>
        public string GetCurrentSearchPlanSQLWhere(string p0, object dialog)
        {
            return GetSearchPlanSQLWhere(GetCurrentSearchPlan(p0, dialog));
        }

        private static string DefaultKey(string searchName, SearchStyle style, string userId)
        {
            return searchName + "|" + style + "|" + (userId ?? string.Empty);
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
                return currentPlans.TryGetValue(DefaultKey(p0, common, userID as string), out plan) ? Copy(plan) : DefinedPlan(p0, common, userID as string);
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
        /// default; null where there is neither.</summary>
        public Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo GetDefaultSearchPlan(string strSearchName, Ufida.T.EAP.QueryExt.DTO.SearchStyle lOGIC)
        {
            return GetCurrentSearchPlan(strSearchName, lOGIC, CurrentUserID()) ?? GetSystemDefaultSearchPlan(strSearchName, lOGIC, null);
        }
    }
}
