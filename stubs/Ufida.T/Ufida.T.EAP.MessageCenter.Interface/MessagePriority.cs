// Stand-in for Ufida.T.EAP.MessageCenter.Interface.MessagePriority, which no part holds: how urgent a message is.
namespace Ufida.T.EAP.MessageCenter.Interface
{
    public enum MessagePriority
    {
        Normal,
        Urgent,
        NORMAL = Normal
    }
}
