using Lanmeria.TP.Web.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Logging;

namespace Lanmeria.TP.Web.Service
{
    /// <summary>
    /// GetTypeByCode always returns null; lookups go through the dictionary from
    /// GetControllerMapping, which rebuilds it on every call.
    /// </summary>
    public class ControllerMappingService : IControllerMapping
    {
        private static ILog Log = LogManager.GetLogger("ControllerMapping");
        public Dictionary<string, Type> GetControllerMapping()
        {
            return InitMapping();
        }

        public Type GetTypeByCode(string code)
        {
            return null;
        }

        //初始化WebApi动作类型
        private static Dictionary<string, Type> InitMapping()
        {
            string instance = string.Empty;
            string table = string.Empty;
            // The config file sits beside the base directory, under its parent's Appserver\config
            // folder.
            string path = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName + @"\Appserver\config\tapiroutes.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlNode node in doc.DocumentElement.GetElementsByTagName("db")[0].ChildNodes)
            {
                switch (node.Name)
                {
                    case "instance":
                        instance = node.InnerText;
                        break;
                    case "table":
                        table = node.InnerText;
                        break;
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("控制器类名映射初始化开始。");
            var dict = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            DBSession dbSession = null;
            try
            {
                //从数据库获取
                dbSession = DBSessionFactory.getUserCtrlTranSession(instance);
                // The table name is spliced into the SQL text, so it is restricted to word
                // characters, dots and square brackets; an empty name skips the check and produces
                // invalid SQL.
                if (!string.IsNullOrEmpty(table) && !Regex.IsMatch(table, @"^[\w\.\[\]]+$"))
                {
                    throw new InvalidOperationException("Invalid table name: " + table);
                }
                var sql = string.Format("select id, code, assemblyPath, versionNo from {0}", table);
                var dt = dbSession.findDataTable(sql);
                foreach (DataRow row in dt.Rows)
                {
                    // Type.GetType returns null for a name it cannot resolve; such rows are only
                    // logged and skipped, not fatal.
                    var type = Type.GetType(row["assemblyPath"] as string);
                    if (type != null)
                    {
                        // Keys compare case-insensitively, so two rows whose codes differ only by
                        // case, or a repeated code, make Add throw and abort the whole load.
                        dict.Add(row["code"] as string, type);
                    }
                    else
                    {
                        sb.AppendFormat("获取类型失败：{0}", row["assemblyPath"]).AppendLine();
                    }
                }
                return dict;
            }
            catch (Exception ex)
            {
                sb.AppendFormat("初始化控制器失败：{0}", ex.Message).AppendLine();
                throw;
            }
            finally
            {
                // The log is written in finally, so the collected messages are emitted on success
                // and failure alike.
                sb.AppendLine("控制器类名映射初始化结束。");
                Log.Warn(sb.ToString());
                if (dbSession != null)
                {
                    dbSession.close();
                }
            }
        }
    }
}
