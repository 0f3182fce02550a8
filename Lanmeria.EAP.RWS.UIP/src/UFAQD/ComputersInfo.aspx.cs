/*
 * Returns one page of computer records from the AQD service to page script, together with the
 * total row count. Page_PreLoad adds the Label1 control to the page's control tree.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.Login.Interface;

namespace Lanmeria.EAP.RWS.UIP.UFAQD
{
    [AjaxNamespace("ComputersInfo")]
    public class ComputersInfo : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
           this.Controls.Add(Label1);
        }

        /// <summary>
        /// Runs without session state. If the caller gives no arguments, it asks for the first page
        /// of 10 rows.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.None)]
        public object GetData(int pageSize = 10, int curPage = 1) //获取数据并分页显示
        {
            int totalRecord;
            DataTable dt = (ServiceFactory.getService() as IAQDService).GetComputersInfo(pageSize, curPage, out totalRecord);
            // The total comes back through the out parameter and is sent along with the rows in
            // one anonymous object.
            return new { dataTable = dt, totalRecord = totalRecord };
        }

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "Label1" };
    }
}
