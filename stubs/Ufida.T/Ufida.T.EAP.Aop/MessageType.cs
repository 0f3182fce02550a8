// Stand-in for Ufida.T.EAP.Aop.MessageType, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum MessageType
    {
        COCOC,
        Email,
        UFOfficialMessage,
        SMS,
        Mail,
        InternalMessage,
        /// <summary>The mail, as the reports' send page names it.</summary>
        EMAIL = Email
    }
}
