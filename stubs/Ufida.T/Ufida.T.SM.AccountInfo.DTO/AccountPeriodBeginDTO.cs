// Stand-in for Ufida.T.SM.AccountInfo.DTO.AccountPeriodBeginDTO, which no part holds: written from its callers.

namespace Ufida.T.SM.AccountInfo.DTO
{
    public class AccountPeriodBeginDTO
    {
    }
}
