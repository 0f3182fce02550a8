// Stand-in for Ufida.T.EAP.VoucherExt.PubDTO.RedisMessage, which no part holds: written from its callers.

namespace Ufida.T.EAP.VoucherExt.PubDTO
{
    public class RedisMessage
    {
    }
}
