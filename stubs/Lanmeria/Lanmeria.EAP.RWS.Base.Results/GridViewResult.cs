// Stand-in for Lanmeria.EAP.RWS.Base.Results.GridViewResult, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class GridViewResult
    {
        public string Id { get; set; }
        public List<dynamic> Columns { get; set; }
        public int PageIndex { get; set; }
        public System.Collections.IEnumerable DataSource { get; set; }

        public void DataBind()
        {
            throw new NotImplementedException();
        }
    }
}
