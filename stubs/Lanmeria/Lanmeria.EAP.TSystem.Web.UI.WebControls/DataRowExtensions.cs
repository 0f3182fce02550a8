// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.DataRowExtensions, which no part holds: written from its callers.
using System;
using System.Data;

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public static class DataRowExtensions
    {
        public static void Add(this DataRow source, string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
