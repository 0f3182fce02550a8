// Stand-in for Ufida.T.EAP.Privilege.Interface.IOperationAuthService: the operation rights of users and groups.
namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IOperationAuthService
    {
        void AssistantAuth(string groupId, string userId, bool add, int type);
    }
}
