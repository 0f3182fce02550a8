// Stand-in for Ufida.T.EAP.WebControls.Calculator, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class Calculator : System.Web.UI.WebControls.WebControl
    {
    }
}
