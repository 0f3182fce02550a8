// Stand-in for Ufida.T.SCM.Base.SCMSystem, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SCM.Base
{
    public class SCMSystem
    {
        private static readonly System.Collections.Generic.Dictionary<string, object> cache = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>Keeps the value under the cache's key and the name, in memory.</summary>
        public static void SetCacheValue(string keyCache, string p1, object oskuTotalCount)
        {
            lock (cache) cache[keyCache + "|" + p1] = oskuTotalCount;
        }

        public static object GetCacheValue(string keyCache, string p1)
        {
            object value;
            lock (cache) return cache.TryGetValue(keyCache + "|" + p1, out value) ? value : null;
        }

        /// <summary>The signed-in user's id; null before sign-in.</summary>
        public static dynamic GetUserID()
        {
            return Ufida.T.EAP.DataStruct.LoginInfoHelper.GetUserID();
        }

        /// <summary>The signed-in user's name; null before sign-in.</summary>
        public static dynamic GetUserName()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user == null ? null : user.UserName;
        }

        /// <summary>Whether the text is null or empty.</summary>
        public static bool IsNullOrEmpty(string p0)
        {
            return string.IsNullOrEmpty(p0);
        }

        /// <summary>Whether the two IDs are the same, whatever type holds them (as their text; none is empty).</summary>
        public static bool IdCompare(object memberId, object idcustomer)
        {
            return Convert.ToString(memberId).Trim() == Convert.ToString(idcustomer).Trim();
        }

        /// <summary>The marketing organisation that the signed-in user works in (CurrentMarketOrg), else the account set's head
        /// office, as the marketing organisation service keeps them; refused where there is none.</summary>
        public static Ufida.T.AA.DTO.MarketingOrganDTO GetCurrentMarketingOrgan()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            var current = user == null ? null : user.CurrentMarketOrg as Ufida.T.AA.DTO.MarketingOrganDTO;
            if (current != null)
            {
                return current;
            }
            System.Collections.IList headOffices = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IMarketingOrganService>().FindList(null, "IsHeaderQuaters = 1");
            if (headOffices == null || headOffices.Count == 0)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("NoMarketingOrgan", "没有营销机构");
            }
            return (Ufida.T.AA.DTO.MarketingOrganDTO)headOffices[0];
        }

        /// <summary>The signed-in user (TPContext); null before sign-in.</summary>
        public static Ufida.T.EAP.DataStruct.Context.UserInfo GetUserInfo()
        {
            return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
        }

        public static void Submit(string bizCode, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>The product's edition, as its build information names it (ProductFlag).</summary>
        public static string GetVersonInfo()
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.Interface.IBuildInfo>().GetProductBuildInfo().ProductFlag;
        }

        public static bool CompareId(object iD, object iD2)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the value is null, DBNull or empty as text.</summary>
        public static bool IsNullOrEmpty(object valueObj)
        {
            return valueObj == null || valueObj is DBNull || string.IsNullOrEmpty(Convert.ToString(valueObj));
        }

        /// <summary>Forgets the value kept under the key and name.</summary>
        public static void RemoveCacheValue(string uniqueKey, string p1)
        {
            lock (cache) cache.Remove(uniqueKey + "|" + p1);
        }

        /// <summary>The where with its reference codes (the references' own conditions) put in: no reference conditions are
        /// defined here, so the where stays as it is.</summary>
        public static string GetSqlByRefCode(string defaultWhereOql)
        {
            return defaultWhereOql;
        }
    }
}
