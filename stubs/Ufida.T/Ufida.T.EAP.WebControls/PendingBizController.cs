// Stand-in for Ufida.T.EAP.WebControls.PendingBizController, the portal's pending-business controller, which no part
// holds: the platform's MVC host is not rebuilt, so it binds no pending business to the page (its grid stays empty).
using System;

namespace Ufida.T.EAP.WebControls
{
    public class PendingBizController : ITController
    {
        public void Execute(Ufida.T.BAP.Web.MVC.RequestContext requestContext)
        {
        }
    }
}
