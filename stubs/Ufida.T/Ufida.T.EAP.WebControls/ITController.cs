// Stand-in for Ufida.T.EAP.WebControls.ITController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public interface ITController
    {
        void Execute(Ufida.T.BAP.Web.MVC.RequestContext requestContext);
    }
}
