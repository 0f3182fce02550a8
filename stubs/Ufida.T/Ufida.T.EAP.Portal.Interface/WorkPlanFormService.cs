// Stand-in for the platform's work plan form service (IWorkPlanForm): each solution's lists of basic archives, vouchers
// and reports (Visible, Name, Code, OrderIndex, MustSelect, RequestUrl), kept in memory as they are saved. The
// product's menu table is not in this repository, so a solution's lists start empty.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Portal.DTO.WorkPlanForm;

namespace Ufida.T.EAP.Portal.Interface
{
    public class WorkPlanFormService : IWorkPlanForm
    {
        private readonly Dictionary<string, DataSet> solutions = new Dictionary<string, DataSet>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The three lists of the solution: basic archives, vouchers, reports.</summary>
        public DataSet GetWorkPlatFormList(string strSelectedItem)
        {
            lock (solutions)
            {
                DataSet lists;
                if (!solutions.TryGetValue(strSelectedItem ?? "", out lists))
                {
                    lists = new DataSet();
                    foreach (string name in new[] { "Basic", "Voucher", "Report" })
                    {
                        DataTable table = lists.Tables.Add(name);
                        foreach (string column in new[] { "Visible", "Name", "Code", "OrderIndex", "MustSelect", "RequestUrl" })
                        {
                            table.Columns.Add(column, column == "Visible" ? typeof(bool) : typeof(string));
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

        /// <summary>The workbench's items (Name, Title): those whose lists have been saved (the product's menu table of
        /// items isn't here).</summary>
        public dynamic GetWorkPlatItems()
        {
            DataTable items = new DataTable();
            items.Columns.Add("Name");
            items.Columns.Add("Title");
            lock (solutions)
            {
                foreach (string name in solutions.Keys.OrderBy(k => k))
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
