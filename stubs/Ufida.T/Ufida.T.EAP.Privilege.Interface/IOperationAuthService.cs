// Stand-in for Ufida.T.EAP.Privilege.Interface.IOperationAuthService: the operation rights of users and groups.
namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IOperationAuthService
    {
        void AssistantAuth(string groupId, string userId, bool add, int type);

        bool IsHasAuth(string userid, string p1, string p2);

        int IsHasFunctionAuth(string userId, object rightCode, string p2);

        bool AssistantAuth(string suid, string tuserId, bool state, int p3, out string msg);

        bool AssistantUserAuth(string suid, string suserId, string tuserId, bool state, int p4, out string msg);

        bool AssistantGroupAuth(string suId, string suTuserId, bool state, int p3, out string msg);

        bool AssistantBelongGroupAuth(string suserId, string tuserId, bool state, int p3);
    }
}
