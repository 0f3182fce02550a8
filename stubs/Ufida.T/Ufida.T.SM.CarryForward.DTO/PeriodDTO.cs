// Stand-in for Ufida.T.SM.CarryForward.DTO.PeriodDTO: the period that a carry-forward runs on, a child of the period
// setting's PeriodDTO (AccountInfo.getChildDto makes one from a period; the carry-forward page casts it back).
namespace Ufida.T.SM.CarryForward.DTO
{
    public class PeriodDTO : Ufida.T.SM.PeriodSetting.DTO.PeriodDTO
    {
    }
}
