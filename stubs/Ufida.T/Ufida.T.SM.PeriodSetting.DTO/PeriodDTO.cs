// Stand-in for Ufida.T.SM.PeriodSetting.DTO.PeriodDTO: an accounting period of an account set.
namespace Ufida.T.SM.PeriodSetting.DTO
{
    public class PeriodDTO : Ufida.T.EAP.Domains.DTO
    {
        public int CurrentPeriod { get; set; }

        public System.DateTime DBegin { get; set; }
    }
}
