// Stand-in for Ufida.T.BAP.Web.Manager.ControlState, the state that SearchControlManager.SetControlState gives a filter's control.
namespace Ufida.T.BAP.Web.Manager
{
    public enum ControlState
    {
        Hide,
        ReadOnly
    }
}
