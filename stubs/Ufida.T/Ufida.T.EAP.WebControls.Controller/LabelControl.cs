// Stand-in for Ufida.T.EAP.WebControls.Controller.LabelControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls.Controller
{
    public class LabelControl
    {
        public bool Visible { get; set; }
    }
}
