/*
 * Keeps a per-session table of account-creation values in the memory cache, keyed by AccountEnum.
 * GetAccount and SaveAccount read or replace one entry through GetObject and SaveObject. Both of
 * those find the cache through GetKey, which is the session ID with "CreateAccount" appended.
 * SaveAccount reads the whole table, changes one entry and writes the whole table back.
 * RemoveObject drops the session's cache.
 */
using System.Runtime.Remoting.Messaging;
using System.Web;
using System;
namespace Ufida.T.SM.UIP
{
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.DataStruct.Context;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Collections;
    public class CreateAccount
    {
    }

    public class AccountValue
    {
        private static ILog log = LogManager.GetLogger("CreateAccount.log", "AccountValue");

        public static dynamic GetAccount(Ufida.T.SM.DTO.Account.AccountEnum AE)
        {
            // A key that was never saved, or a session with no cache, gives null here, because the
            // Hashtable indexer returns null for a missing key.
            return AccountValue.GetObject()[AE];
        }

        public static void SaveAccount(Ufida.T.SM.DTO.Account.AccountEnum AE, object O)
        {
            Hashtable ht = AccountValue.GetObject();
            // Hashtable.Add throws on a duplicate key, so an existing entry is removed first.
            if (ht.Contains(AE))
                ht.Remove(AE);
            ht.Add(AE, O);
            SaveObject(ht);
        }

        /// <summary>
        /// 获取key值
        /// </summary>
        /// <returns></returns>
        private static string GetKey()
        {
            string sessionId = string.Empty;
            if (TPContext.Current != null && TPContext.Current.User != null)
            {
                sessionId = TPContext.Current.User.SessionID;
            }
            else
            {   //微信端登录
                // This is reached when there is no TPContext user, so the call context must then
                // hold "c_u_i_d".
                sessionId = CallContext.GetData("c_u_i_d").ToString();
            }
            // For example, session ID "abc" gives the cache key "abcCreateAccount".
            return sessionId + KeyValue.CreateAccount;
        }

        private static Hashtable GetObject()
        {
            string CacheKey = GetKey();
            if (CacheManager.HasCache(CacheKey))
            {
                ICache MCacheObj = CacheManager.getMemoryCache(CacheKey, CacheType.Memory);
                if (MCacheObj.Contains(KeyValue.CreateAccount))
                    return MCacheObj[KeyValue.CreateAccount] as Hashtable;
            }
            // A fresh table is returned when nothing is cached, and changes to it last only once
            // SaveObject stores it.
            return new Hashtable();
        }
        private static void SaveObject(Hashtable ht)
        {
            string CacheKey = GetKey();
            if (CacheManager.HasCache(CacheKey))
            {
                ICache MCacheObj = CacheManager.getMemoryCache(CacheKey, CacheType.Memory);
                // The existing entry is overwritten, or the table is added if this cache does not
                // hold it yet.
                if (MCacheObj.Contains(KeyValue.CreateAccount))
                    MCacheObj[KeyValue.CreateAccount] = ht;
                else
                    MCacheObj.Add(KeyValue.CreateAccount, ht);
                CacheManager.SetMemoryCache(CacheKey, MCacheObj);
                return;
            }
            // No cache exists yet for this session, so one is obtained for the key, the table is
            // added and the cache is stored.
            ICache MCacheObj2 = CacheManager.getMemoryCache(CacheKey, CacheType.Memory);
            MCacheObj2.Add(KeyValue.CreateAccount, ht);
            CacheManager.SetMemoryCache(CacheKey, MCacheObj2);
        }

        /// <summary>
        /// 释放缓存
        /// </summary>
        public static void RemoveObject()
        {
            // This removes the session's whole cache, not just the table entry.
            CacheManager.RemoveCache(GetKey());
        }
    }

    public class KeyValue
    {
        /// <summary>
        /// 创建账套时存储的KEY值
        /// </summary>
        public static string CreateAccount
        { get { return "CreateAccount"; } }
    }
}
