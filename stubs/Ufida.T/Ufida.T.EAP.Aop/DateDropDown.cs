// Stand-in for Ufida.T.EAP.Aop.DateDropDown, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Aop
{
    public class DateDropDown
    {
        public string ID { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public DataRow Attributes { get; set; }
        public dynamic Value { get; set; }
    }
}
