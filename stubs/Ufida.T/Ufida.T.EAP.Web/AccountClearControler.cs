// Stand-in for Ufida.T.EAP.Web.AccountClearControler, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Web
{
    public class AccountClearControler
    {
        public object Page { get; set; }

        protected virtual void OnPreRender(EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
