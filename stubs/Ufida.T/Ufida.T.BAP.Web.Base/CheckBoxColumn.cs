// Stand-in for Ufida.T.BAP.Web.Base.CheckBoxColumn, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Base
{
    public class CheckBoxColumn
    {
        public CheckBoxColumn()
        {
        }

        public CheckBoxColumn(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public string DataType { get; set; }
        public bool ReadOnly { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public bool Visible { get; set; }
        public int MaxLength { get; set; }
        public string UserPrompt { get; set; }
    }
}
