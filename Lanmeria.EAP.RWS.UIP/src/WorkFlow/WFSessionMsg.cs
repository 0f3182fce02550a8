/*
 * Caches workflow search plans in the session under two keys, DefaultWFSearchPlans and
 * WFSearchPlans, each holding a dictionary keyed by plan ID. The constructor picks up any
 * dictionaries the session already holds, so a new instance sees plans stored by earlier ones.
 * Adds write the dictionary back to the session. Lookups lowercase the ID first, and ClearSession
 * drops both keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.DataStruct.Context;

namespace Lanmeria.EAP.RWS.UIP.WorkFlow
{
    public class WFSessionMsg
    {
        /// <summary>
        /// Stays empty when the session holds no default plans yet.
        /// </summary>
        private Dictionary<string, SearchPlanInfo> id_DefaultSearchPlanDic = new Dictionary<string, SearchPlanInfo>();
        private Dictionary<string, SearchPlanInfo> id_searchPlanDic = new Dictionary<string, SearchPlanInfo>();

        public WFSessionMsg()
        {
            if (TPContext.Current.Session["DefaultWFSearchPlans"] != null)
            {
                id_DefaultSearchPlanDic = TPContext.Current.Session["DefaultWFSearchPlans"] as Dictionary<string, SearchPlanInfo>;
            }
            if (TPContext.Current.Session["WFSearchPlans"] != null)
            {
                id_searchPlanDic = TPContext.Current.Session["WFSearchPlans"] as Dictionary<string, SearchPlanInfo>;
            }
        }

        public void AddDefaultSearchPlan(SearchPlanInfo searchPlan)
        {
            string planID = searchPlan.ID.ToString().ToLower();
            // A default plan is added only once. Adding an ID that is already known changes
            // nothing and skips the session write.
            if (!this.CheckHasExistDefaultSearchPlan(planID))
            {
                this.id_DefaultSearchPlanDic.Add(searchPlan.ID.ToString(), searchPlan);
                TPContext.Current.Session["DefaultWFSearchPlans"] = this.id_DefaultSearchPlanDic;
            }
        }

        public void AddSearchPlan(SearchPlanInfo searchPlan)
        {
            string planID = searchPlan.ID.ToString().ToLower();
            if (!this.CheckHasExistSearchPlan(planID))
            {
                this.id_searchPlanDic.Add(searchPlan.ID.ToString(), searchPlan);
            }
            else
            {
                // Replaces the stored plan, so the latest add for a known ID wins.
                this.id_searchPlanDic[planID] = searchPlan;
            }
            // Written back on every call, whether the plan was new or replaced.
            TPContext.Current.Session["WFSearchPlans"] = this.id_searchPlanDic;
        }

        public bool CheckHasExistDefaultSearchPlan(string planID)
        {
            // Compares the key exactly as passed. The getters lowercase it before calling this.
            if (id_DefaultSearchPlanDic.Keys.Contains(planID))
            {
                return true;
            }
            return false;
        }

        public bool CheckHasExistSearchPlan(string planID)
        {
            if (id_searchPlanDic.Keys.Contains(planID))
            {
                return true;
            }
            return false;
        }

        public SearchPlanInfo GetDefaultSearchPlan(string planID)
        {
            // For example, "ABC" is looked up as "abc". A null planID throws here. An absent plan
            // returns null.
            string planIDLower = planID.ToLower();
            if (!this.CheckHasExistDefaultSearchPlan(planIDLower))
            {
                return null;
            }
            return this.id_DefaultSearchPlanDic[planIDLower];
        }

        public SearchPlanInfo GetSearchPlan(string planID)
        {
            string planIDLower = planID.ToLower();
            if (!this.CheckHasExistSearchPlan(planIDLower))
            {
                return null;
            }
            return this.id_searchPlanDic[planIDLower];
        }

        public List<SearchPlanInfo> GetCachedDefaultSearchPlans()
        {
            // Builds a new list, so adding to or removing from it leaves the cached dictionary
            // unchanged. An empty cache gives an empty list.
            List<SearchPlanInfo> searchPlans = new List<SearchPlanInfo>();
            foreach (SearchPlanInfo searchPlan in this.id_DefaultSearchPlanDic.Values)
            {
                searchPlans.Add(searchPlan);
            }

            return searchPlans;
        }

        public void ClearSession()
        {
            // Removes only the session entries. This instance keeps its dictionaries, and a later
            // add on it stores them in the session again.
            TPContext.Current.Session.Remove("WFSearchPlans");
            TPContext.Current.Session.Remove("DefaultWFSearchPlans");
        }
    }
}
