// Stand-in for Lanmeria.EAP.RWS.Base.Results.GridViewResult, which no part holds: a grid that the page fills and hands
// back as a control result (rendered as a table, one row for each item of its bound data source).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class GridViewResult : IControlResult
    {
        public string Id { get; set; }
        public List<dynamic> Columns { get; set; }
        public int PageIndex { get; set; }
        public System.Collections.IEnumerable DataSource { get; set; }

        private System.Collections.IEnumerable bound;

        /// <summary>Takes the data source as the rows that the grid shows.</summary>
        public void DataBind()
        {
            bound = DataSource;
        }

        public void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, Id);
            writer.AddAttribute("data-result", "GridView");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            if (bound != null)
            {
                foreach (object item in bound)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(item))
                    {
                        writer.RenderBeginTag(HtmlTextWriterTag.Td);
                        writer.WriteEncodedText(Convert.ToString(property.GetValue(item)) ?? string.Empty);
                        writer.RenderEndTag();
                    }
                    writer.RenderEndTag();
                }
            }
            writer.RenderEndTag();
            writer.WriteLine();
        }
    }
}
