/*
 * Looks up localized resource strings and fills their format placeholders. Callers pass one of
 * three things: a key alone, whose resource file name comes from the key's prefix; an explicit
 * file name and key; or a BusinessException whose ErrorCode is the key. Every path ends in
 * ResourceHelper.GetResourceValue(fileName, key). Parameter lists are copied into an array and
 * applied with string.Format only when they are not empty.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text.RegularExpressions;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.SA.BP
{
    internal class ResourceHelper11
    {
        /// <summary>
        /// 异常信息转换成异常状态
        /// </summary>
        /// <param name="ex">异常实例</param>
        /// <returns>替换后的异常信息</returns>
        public static string GetResourceValue(BusinessException ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }
            //异常键值
            string value = GetResourceValue(ex.ErrorCode);
            // When the lookup gives null or empty text, the raw ErrorCode is returned so the
            // caller still gets an identifiable message.
            if (string.IsNullOrEmpty(value))
            {
                return ex.ErrorCode;
            }
            // Formatting is tried only when the text contains a brace, so plain messages come back
            // untouched whatever OperatingValue holds.
            if (value.IndexOf('{') > -1)
            {
                value = string.Format(value, ex.OperatingValue);
            }
            return value;
        }

        /// <summary>
        /// 获取资源值
        /// </summary>
        /// <param name="key">资源键</param>
        /// <returns>资源值</returns>
        public static string GetResourceValue(string key)
        {
            string fileName = string.Empty;
            // If the key has an underscore after its first character, the text before the first
            // underscore is the file name, e.g. "UC_NoExist" gives "UC". A leading underscore
            // (index 0) falls to the regex branch, and key must not be null.
            if (key.IndexOf('_') > 0)
            {
                int index = key.IndexOf('_');
                fileName = key.Substring(0, index);
            }
            else
            {
                // \D* matches the run of non-digits at the start of the key, e.g. "SA0012" gives
                // "SA"; a key that begins with a digit gives an empty match.
                Regex reg = new Regex(@"\D*");
                fileName = reg.Match(key).Value;
            } 
            return ResourceHelper.GetResourceValue(fileName, key);
        }

        /// <summary>
        /// 获取资源值的带参方法(目前只支持一个参数 若有多个参数的多次调用,待产品丰富此方法扩展)
        /// </summary>
        /// <param name="key">资源键</param>
        /// <param name="paras">参数列表</param>
        /// <returns>资源值</returns>
        public static string GetResourceValue(string key, IList<string> paras)
        {
            string value = GetResourceValue(key);
            if (paras == null)
            {
                return value;
            }
            // Every list entry becomes a format argument in list order, so {0}, {1} and so on are
            // filled from paras[0], paras[1]; an empty list leaves the text unformatted.
            var arrPara = new string[paras.Count];
            for (int i = 0; i < paras.Count; i++)
            {
                arrPara[i] = paras[i];
            }
            if (paras != null && paras.Count > 0)
            {
                value = string.Format(value, arrPara);
            }
            return value;
        }

        /// <summary>
        /// 获取资源值
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="key">资源键 比如 UC_NoExist </param>
        /// <returns>资源值</returns>
        public static string GetResourceValue(string fileName, string key)
        {
            return ResourceHelper.GetResourceValue(fileName, key);
        }


        /// <summary>
        /// 获取资源值的带参方法(目前只支持一个参数 若有多个参数的多次调用,待产品丰富此方法扩展)
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="key">资源键</param>
        /// <param name="paras">参数列表</param>
        /// <returns>资源值</returns>
        public static string GetResourceValue(string fileName, string key, IList<string> paras)
        {
            string value = ResourceHelper.GetResourceValue (fileName, key);
            if (paras == null)
            {
                return value;
            }
            var arrPara = new string[paras.Count];
            for(int i = 0; i < paras.Count; i++)
            {
                arrPara[i] = paras[i];
            }
            if (paras != null && paras.Count > 0)
            {
                value = string.Format(value, arrPara);
            }
            return value;
        }
    }
}
