// Stand-in for the platform's work plan form service (IWorkPlanForm): each workbench's lists of basic archives, vouchers
// and reports (Visible, Name, Code, OrderIndex, MustSelect, RequestUrl), as the data lists them
// (Appserver/config/WorkPlanForm.xml) until they are saved, then kept in memory as saved.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Ufida.T.EAP.Portal.DTO.WorkPlanForm;

namespace Ufida.T.EAP.Portal.Interface
{
    public class WorkPlanFormService : IWorkPlanForm
    {
        private readonly Dictionary<string, DataSet> solutions = new Dictionary<string, DataSet>(StringComparer.OrdinalIgnoreCase);

        private readonly XElement data = XDocument.Load(Ufida.T.EAP.Aop.AppserverConfig.Path("WorkPlanForm.xml")).Root;

        // The workbench of the name in the data, or null.
        private XElement Shipped(string name)
        {
            return data.Elements("WorkPlanForm").FirstOrDefault(f => string.Equals((string)f.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The three lists of the solution: basic archives, vouchers, reports.</summary>
        public DataSet GetWorkPlatFormList(string strSelectedItem)
        {
            lock (solutions)
            {
                DataSet lists;
                if (!solutions.TryGetValue(strSelectedItem ?? "", out lists))
                {
                    lists = new DataSet();
                    var shipped = Shipped(strSelectedItem);
                    foreach (string name in new[] { "Basic", "Voucher", "Report" })
                    {
                        DataTable table = lists.Tables.Add(name);
                        foreach (string column in new[] { "Visible", "Name", "Code", "OrderIndex", "MustSelect", "RequestUrl" })
                        {
                            table.Columns.Add(column, column == "Visible" ? typeof(bool) : typeof(string));
                        }
                        foreach (var item in shipped == null ? Enumerable.Empty<XElement>() : shipped.Elements(name).Elements("Item"))
                        {
                            table.Rows.Add((bool?)item.Attribute("Visible") ?? false, (string)item.Attribute("Name"), (string)item.Attribute("Code"),
                                (table.Rows.Count + 1).ToString(), (string)item.Attribute("MustSelect") ?? "0", (string)item.Attribute("RequestUrl") ?? "");
                        }
                    }
                }
                return lists.Copy();
            }
        }

        /// <summary>The shown items of one list of the solution, in their order.</summary>
        public dynamic GetWorkPlatFormList(string name, ListType basic)
        {
            int index = basic == ListType.Basic || basic == ListType.BasalArch ? 0 : basic == ListType.Voucher || basic == ListType.RelaVoucher ? 1 : 2;
            DataTable table = GetWorkPlatFormList(name).Tables[index];
            DataTable shown = table.Clone();
            if (!shown.Columns.Contains("RequestUrl"))
            {
                shown.Columns.Add("RequestUrl");
            }
            foreach (DataRow row in table.Rows.Cast<DataRow>()
                .Where(r => table.Columns.Contains("Visible") && Convert.ToString(r["Visible"]).Equals("true", StringComparison.OrdinalIgnoreCase))
                .OrderBy(r => Convert.ToString(r["OrderIndex"]) == "" ? int.MaxValue : Convert.ToInt32(r["OrderIndex"])))
            {
                shown.ImportRow(row);
            }
            return new Ufida.T.EAP.Data.UFTable(shown);
        }

        /// <summary>The workbenches (Name, Title): those the data lists, then those saved under another name.</summary>
        public dynamic GetWorkPlatItems()
        {
            DataTable items = new DataTable();
            items.Columns.Add("Name");
            items.Columns.Add("Title");
            foreach (var form in data.Elements("WorkPlanForm"))
            {
                items.Rows.Add((string)form.Attribute("Name"), (string)form.Attribute("Title"));
            }
            lock (solutions)
            {
                foreach (string name in solutions.Keys.Where(k => Shipped(k) == null).OrderBy(k => k))
                {
                    items.Rows.Add(name, name);
                }
            }
            return new Ufida.T.EAP.Data.UFTable(items);
        }

        public bool SaveWorkPlatFormList(string selItemValue, DataSet dsTemp)
        {
            lock (solutions)
            {
                solutions[selItemValue ?? ""] = dsTemp.Copy();
            }
            return true;
        }
    }
}
