// Stand-in for Ufida.T.EAP.WebControls.Grid.ComboColumn: a drop-down column of the platform's grid (the pages name it from
// Ufida.T.EAP.WebControls.Grid, which each of them imports); its Name and Title are the grid column's.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class ComboColumn : TongColumn
    {
        public ComboColumn()
        {
        }

        /// <summary>The client function that a click on the column's drop-down calls.</summary>
        public string OnComboClick { get; set; }

        public ComboColumn(string p0, string p1)
            : base(p0, p1)
        {
        }

        public string IDColumn { get; set; }
        public List<dynamic> Items { get; set; } = new List<dynamic>();
        /// <summary>The column's editor: a drop-down list, which the pages fill with the column's items.</summary>
        public object ControlEditor { get; set; } = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList();

        public bool AllowNull { get; set; }

        public string ExtendedProperties { get; set; }
    }
}
