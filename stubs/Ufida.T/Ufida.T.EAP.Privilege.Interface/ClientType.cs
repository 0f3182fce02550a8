// Stand-in for Ufida.T.EAP.Privilege.Interface.ClientType, which no part holds: the kind of client an action came from.
namespace Ufida.T.EAP.Privilege.Interface
{
    public enum ClientType
    {
        Web,
        IOS,
        Android
    }
}
