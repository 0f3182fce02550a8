/*
 * Reads request parameters that arrive either on the request itself or in a dictionary held in the
 * session. The query-string value named by strPowerRequestKey is the key of a Dictionary<string,
 * string> stored in TPContext.Current.Session. QueryString looks up a key on the request first and
 * falls back to that dictionary only if the request has nothing. Two string builders render the
 * dictionary's keys or values as comma-separated quoted lists for script output.
 * GetPowerRequestKey and QueryString each come in a Page-based form and a form that uses
 * HttpContext.Current.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Microsoft.JScript;
using Ufida.T.EAP.DataStruct.Context;
using System;
using Ufida.T.EAP.Utils.Http;

namespace Lanmeria.EAP.RWS.UIP.App_Code
{
    public static class PowerRequest
    {
        /// <summary>
        /// Name of the query-string parameter whose value is the session key of the parameter
        /// dictionary.
        /// </summary>
        private static string strPowerRequestKey = "powerRequestKey";

        /// <summary>
        /// 取参数名
        /// </summary>
        /// <returns></returns>
        public static string GetPowerRequestKey(Page page)
        {
            // A missing or empty parameter yields string.Empty rather than null, so callers can
            // test the result with IsNullOrEmpty.
            string powerRequestKey = page.Request.QueryString[strPowerRequestKey];
            if (!string.IsNullOrEmpty(powerRequestKey))
            {
                return powerRequestKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// 取参数
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetPowerRequestDic(Page page)
        {
            var powerRequestKey = GetPowerRequestKey(page);
            if (!string.IsNullOrEmpty(powerRequestKey))
            {
                // The session entry is cast directly; a missing entry gives null, which both
                // string builders test for before enumerating.
                return (Dictionary<string, string>)TPContext.Current.Session[powerRequestKey];
            }
            return null;
        }
        /// <summary>
        /// 取参数名
        /// </summary>
        /// <returns></returns>
        public static string GetPowerRequestKey()
        {
            // Same lookup as the Page overload but against HttpContext.Current, for callers
            // without a page reference.
            string powerRequestKey = HttpContext.Current.Request.QueryString[strPowerRequestKey];
            if (!string.IsNullOrEmpty(powerRequestKey))
            {
                return powerRequestKey;
            }
            return string.Empty;
        }
        /// <summary>
        /// 取键名
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static string GetPowerRequestDicKeysString(Page page)
        {
            StringBuilder result = new StringBuilder();
            var powerDic = GetPowerRequestDic(page);
            if (powerDic != null && powerDic.Count > 0)
            {
                // Keys are wrapped in single quotes without encoding. For example, a dictionary
                // with keys a and b gives 'a','b' once the trailing comma is removed.
                foreach (KeyValuePair<string, string> kvp in powerDic)
                {
                    result.Append("'");
                    result.Append(kvp.Key);
                    result.Append("',");
                }
                // Removes the final comma. This is reached only with at least one entry, so the
                // builder holds at least three characters here.
                result.Remove(result.Length - 1, 1);
            }
            return result.ToString();
        }


        /// <summary>
        /// 取值
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static string GetPowerRequestDicValuesString(Page page)
        {
            StringBuilder result = new StringBuilder();
            var powerDic = GetPowerRequestDic(page);
            if (powerDic != null && powerDic.Count > 0)
            {
                foreach (KeyValuePair<string, string> kvp in powerDic)
                {
                    // Values are JavaScript-string-encoded and double-quoted. For example, values
                    // x and y give "x","y" after the trailing comma is dropped.
                    result.Append("\"");
                    result.Append(HttpUtility.JavaScriptStringEncode(kvp.Value));
                    result.Append("\",");
                }
                result.Remove(result.Length - 1, 1);
            }
            return result.ToString();
        }

        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="para"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        private static string Decode(string para, System.Text.Encoding encoding = null)
        {
            // Unescapes the text, Base64-decodes it with the given encoding (UTF-8 when none is
            // passed), then either URL-decodes the result when it contains %2B, %3D or %20, or
            // unescapes it once more. On any failure it returns para, which by then may hold the
            // first unescape's output rather than the original argument.
            try
            {
                para = GlobalObject.unescape(para);
                if (encoding == null) encoding = System.Text.Encoding.UTF8;
                byte[] decBuf = System.Convert.FromBase64String(para);
                string tmpStr = encoding.GetString(decBuf);

                if (tmpStr.Contains("%2B") || tmpStr.Contains("%3D") || tmpStr.Contains("%20"))//如果有这种编码的话，先解码 用于兼容老方法的死板解码
                {
                    tmpStr = HttpUtility.UrlDecode(tmpStr, System.Text.Encoding.UTF8);
                }
                else
                {
                    //兼容老方法的编码和新方法的解码
                    tmpStr = GlobalObject.unescape(tmpStr);
                }
              
                return tmpStr;
            }
            catch { return para; }
        }

        /// <summary>
        /// 取参数
        /// </summary>
        /// <param name="page"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string QueryString(Page page, string key)
        {
            // A value found directly on the request wins; the session dictionary is consulted only
            // when page.Request[key] is null.
            var obj = page.Request[key];
            if (obj != null)
            {
                return obj.ToString();
            }
            var powerRequestKey = GetPowerRequestKey(page);
            if (!string.IsNullOrEmpty(powerRequestKey))
            {
                // A key found on neither source gives string.Empty, so callers cannot tell an
                // absent parameter from an empty one.
                var dic = (Dictionary<string, string>)TPContext.Current.Session[powerRequestKey];
                if (dic != null && dic.ContainsKey(key))
                {
                    return dic[key];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 取参数
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string QueryString(string key)
        {
            // HttpRequest's indexer searches the query string, form, cookies and server variables
            // before the session fallback below is tried.
            var obj = HttpContext.Current.Request[key];
            if (obj != null)
            {
                return obj.ToString();
            }
            var powerRequestKey = GetPowerRequestKey();
            if (!string.IsNullOrEmpty(powerRequestKey))
            {
                var dic = (Dictionary<string, string>)TPContext.Current.Session[powerRequestKey];
                if (dic != null && dic.ContainsKey(key))
                {
                    return dic[key];
                }
            }
            return string.Empty;
        }
    }
}
