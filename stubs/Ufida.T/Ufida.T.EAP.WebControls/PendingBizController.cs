// Stand-in for Ufida.T.EAP.WebControls.PendingBizController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class PendingBizController : ITController
    {
        public void Execute(Ufida.T.BAP.Web.MVC.RequestContext requestContext)
        {
            throw new NotImplementedException();
        }
    }
}
