// Stand-in for Ufida.T.SA.DTO.SaleOrderExecuteTemplate, which no part holds: which execution panels the sale order's shared
// view shows, as the delivery's template (006 SaleDeliveryExecuteTemplate) reads its own: the displayed rows of the SA03
// view model solution (scm_ViewModelExecutedInfo), named as the order's info readers name their panels.
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderExecuteTemplate
    {
        private static readonly Dictionary<string, string> Panels = new Dictionary<string, string>
        {
            { "SettleInfo", "ReceiveInfo" }, { "DispatchInfo", "SaleOutInfo" }, { "SaleInvoiceInfo", "InvoiceInfo" }, { "PUInfo", "PurchaseInfo" }
        };

        public IList<string> GetShowMiniProgramTemplate()
        {
            DataTable rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable("select name from scm_ViewModelExecutedInfo"
                + " where idViewModelDisplaySolution in (select id from scm_ViewModelDisplaySolution where code = 'SA03') and display = 1");
            var panels = new List<string>();
            foreach (DataRow row in rows.Rows)
            {
                string name = row["name"].ToString();
                panels.Add(Panels.ContainsKey(name) ? Panels[name] : name);
            }
            return panels;
        }
    }
}
