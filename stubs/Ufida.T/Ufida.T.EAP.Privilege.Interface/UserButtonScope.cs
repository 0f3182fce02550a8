// Stand-in for Ufida.T.EAP.Privilege.Interface.UserButtonScope, which no part holds: the scope of a user's button settings
// (IOperationService.SetBtnDefaultAction), written from its caller.
namespace Ufida.T.EAP.Privilege.Interface
{
    public enum UserButtonScope
    {
        Allow
    }
}
