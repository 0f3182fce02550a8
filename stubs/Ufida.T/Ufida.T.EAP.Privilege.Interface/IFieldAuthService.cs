// Stand-in for Ufida.T.EAP.Privilege.Interface.IFieldAuthService, which no part holds: written from its callers.

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IFieldAuthService
    {
        dynamic GetBusinessFieldAuth(string userID, string treeId, System.Collections.Generic.IList<string> menuCodes);

        dynamic GetBusinessFieldAuth(string userID, System.Collections.Generic.IList<string> menuCodes);

        string GetNotAuthFieldStringForCustom(string userId, string p1, int p2);

        string GetNotAuthFieldString(string userId, string p1);
    }
}
