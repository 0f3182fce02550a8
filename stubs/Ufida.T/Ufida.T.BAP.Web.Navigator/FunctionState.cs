// Stand-in for Ufida.T.BAP.Web.Navigator.FunctionState: the state of a wizard's button.
namespace Ufida.T.BAP.Web.Navigator
{
    public enum FunctionState
    {
        Enable,
        Disable
    }
}
