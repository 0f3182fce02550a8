// Stand-in for Ufida.T.EAP.Domains.ComboColumn, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Domains
{
    public class ComboColumn
    {
        public ComboColumn()
        {
        }

        public ComboColumn(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public bool ReadOnly { get; set; }
        public bool Visible { get; set; }
        public string DataType { get; set; }
        public int Width { get; set; }
        public string Name { get; set; }
        public string IDColumn { get; set; }
        public List<dynamic> Items { get; set; }
        public string Title { get; set; }
        public object ControlEditor { get; set; }

        public bool AllowNull { get; set; }
    }
}
