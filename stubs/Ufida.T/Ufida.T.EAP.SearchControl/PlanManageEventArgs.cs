// Stand-in for Ufida.T.EAP.SearchControl.PlanManageEventArgs: the arguments of a search plan manager's events.
using System;

namespace Ufida.T.EAP.SearchControl
{
    public class PlanManageEventArgs : EventArgs
    {
    }
}
