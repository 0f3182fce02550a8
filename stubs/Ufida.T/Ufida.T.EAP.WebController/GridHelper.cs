// Stand-in for Ufida.T.EAP.WebController.GridHelper, which no part holds: written from its callers. It reads a grid's
// table layout (its columns) from Appserver/config/Table/{name}.xml, and builds the grid in the page's container.
using System;

namespace Ufida.T.EAP.WebController
{
    public class GridHelper
    {
        public GridHelper()
        {
        }

        /// <summary>The helper of the grid of the table layout, built in the container.</summary>
        public GridHelper(global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl divGrid, string p1)
        {
            container = divGrid;
            TableInfo = LoadTable(p1);
        }

        private readonly System.Web.UI.Control container;

        /// <summary>The table layout of the name: its columns, read from its file (as the grid designer reads it); an error
        /// where it has none.</summary>
        private static Ufida.T.EAP.SystemObject.TongGrid.TableInfo LoadTable(string name)
        {
            var table = Ufida.T.EAP.WebControls.Grid.TongGridService.ReadLayout(name);
            if (table == null)
            {
                throw new InvalidOperationException("No table layout " + name + ".");
            }
            return table;
        }

        public dynamic TableInfo { get; set; }
        public event TongGridEventHandle AfterLoadTableInfo;

        /// <summary>Builds the grid of the layout's columns (as the page set them) in the container, and tells those that
        /// wait for it.</summary>
        public void LoadTableInfo()
        {
            var table = (Ufida.T.EAP.SystemObject.TongGrid.TableInfo)TableInfo;
            var grid = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = container.ID + "_Grid", ReadOnly = table.ReadOnly, AllowDelete = !table.ReadOnly };
            foreach (var column in table.Columns)
            {
                grid.Columns.Add(new Ufida.T.EAP.WebControls.Grid.TongColumn(Convert.ToString(column.Name), column.Title) { Visible = column.Visible, ReadOnly = table.ReadOnly || column.ReadOnly });
            }
            container.Controls.Add(grid);
            TongGrid = grid;
            if (AfterLoadTableInfo != null)
            {
                AfterLoadTableInfo(grid, table);
            }
        }

        /// <summary>Shows the DTOs (none where null) as the rows of the grid that LoadTableInfo built.</summary>
        public void SetDtoList(System.Collections.Generic.IList<Ufida.T.EAP.Domains.DTO> dataSource)
        {
            TongGrid.DataSource = dataSource ?? new System.Collections.Generic.List<Ufida.T.EAP.Domains.DTO>();
        }

        public GridHelper(global::Lanmeria.EAP.TSystem.Web.UI.Control gridContainer, string tableTemplateName, string businessCode)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.WebControls.Grid.TongGrid TongGrid { get; set; }

        /// <summary>The rows that the browser posts for the grid: a JSON array of objects (a row's fields) under the grid's
        /// ID in the request's form (where an [AjaxMethod]'s call puts its values too); none where it posts nothing.</summary>
        private Newtonsoft.Json.Linq.JArray PostedRows()
        {
            System.Web.HttpContext http = System.Web.HttpContext.Current;
            string id = TongGrid != null ? TongGrid.ID : container != null ? container.ID + "_Grid" : null;
            if (http == null || id == null)
            {
                return new Newtonsoft.Json.Linq.JArray();
            }
            string text = http.Request.Form[id];
            return string.IsNullOrWhiteSpace(text) ? new Newtonsoft.Json.Linq.JArray() : Newtonsoft.Json.Linq.JArray.Parse(text);
        }

        /// <summary>The grid's posted rows as a table, a column a field.</summary>
        public Ufida.T.EAP.Data.UFTable GetUFTable()
        {
            return new Ufida.T.EAP.Data.UFTable(PostedRows().ToObject<System.Data.DataTable>());
        }

        /// <summary>The grid's posted rows as DTOs of the type, a field a property.</summary>
        public System.Collections.Generic.List<T> GetDtoList<T>()
        {
            return PostedRows().ToObject<System.Collections.Generic.List<T>>();
        }
    }
}
