// Stand-in for Ufida.T.EAP.WebController.GridHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebController
{
    public class GridHelper
    {
        public GridHelper()
        {
        }

        public GridHelper(global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl divGrid, string p1)
        {
            throw new NotImplementedException();
        }

        public dynamic TableInfo { get; set; }
        public event TongGridEventHandle AfterLoadTableInfo;

        public void LoadTableInfo()
        {
            throw new NotImplementedException();
        }

        public void SetDtoList(System.Collections.Generic.IList<Ufida.T.EAP.Domains.DTO> dataSource)
        {
            throw new NotImplementedException();
        }

        public GridHelper(global::Lanmeria.EAP.TSystem.Web.UI.Control gridContainer, string tableTemplateName, string businessCode)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.WebControls.Grid.TongGrid TongGrid { get; set; }
    }
}
