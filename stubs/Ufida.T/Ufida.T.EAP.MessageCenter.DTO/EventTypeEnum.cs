// Stand-in for Ufida.T.EAP.MessageCenter.DTO.EventTypeEnum, which no part holds: written from its callers.

namespace Ufida.T.EAP.MessageCenter.DTO
{
    public enum EventTypeEnum
    {
        Update
    }
}
