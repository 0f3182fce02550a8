// Stand-in for Lanmeria.EAP.RWS.Base.BaseUploadPage, which no part holds: written from its callers. The upload list's
// rows are the archive of the upload type (inventory: AA_Inventory, customer: AA_Partner) that the search control's
// condition selects; the mall itself, and what was uploaded to it, can't be had here. (It stands with the platform's
// stand-ins, whose data access it reads.)
using System;

namespace Lanmeria.EAP.RWS.Base
{
    public class BaseUploadPage : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public object SearchControl { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder GridHeader { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl GridContainer { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder GridBottom { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton UploadButton { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton DownloadButton { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button SearchButton { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCount { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDate { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCount { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCount { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfo { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoFifth { get; set; }

        protected virtual void CollectControls()
        {
        }

        private System.Data.DataTable rows;

        /// <summary>Gives the page's controls to the base, and selects the rows of the type's archive that the search
        /// control's condition (1=1 where it has none) names.</summary>
        public void ProcessData(string docReceivableType)
        {
            CollectControls();
            string table;
            if (!Archives.TryGetValue(docReceivableType ?? string.Empty, out table))
            {
                throw new NotSupportedException("No archive of the upload type " + docReceivableType + " is kept here.");
            }
            var search = SearchControl as Ufida.T.EAP.SearchControl.SearchPlanControl;
            string where = search == null || string.IsNullOrWhiteSpace(search.SearchPlanSQLWhere) ? "1=1" : search.SearchPlanSQLWhere;
            rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(
                "select id as \"Id\", code as \"Code\", name as \"Name\" from " + table + " where " + where + " order by code, id");
        }

        private static readonly System.Collections.Generic.Dictionary<string, string> Archives =
            new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "inventory", "AA_Inventory" }, { "customer", "AA_Partner" } };

        public void ConvertToResult(object ctx)
        {
        }

        /// <summary>The rows that ProcessData selected, from the first (p1) on, at most maxValue of them.</summary>
        public dynamic GetGridData(string docType, int p1, int maxValue)
        {
            var page = rows.Clone();
            for (int i = p1; i < rows.Rows.Count && i - p1 < maxValue; i++)
            {
                page.ImportRow(rows.Rows[i]);
            }
            return new Ufida.T.EAP.Data.UFTable(page);
        }
    }
}
