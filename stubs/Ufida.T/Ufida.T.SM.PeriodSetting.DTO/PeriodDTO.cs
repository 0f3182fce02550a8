// Stand-in for Ufida.T.SM.PeriodSetting.DTO.PeriodDTO: an accounting period of an account set.
namespace Ufida.T.SM.PeriodSetting.DTO
{
    public class PeriodDTO : Ufida.T.EAP.Domains.DTO
    {
        public int CurrentPeriod { get; set; }

        public System.DateTime DBegin { get; set; }

        public int CurrentYear { get; set; }

        public bool IsBizTerminalClosing { get; set; }
        public object BeginDate { get; set; }
        public dynamic ICurrentYear { get; set; }
        public dynamic IID { get; set; }

        public System.DateTime EndDate { get; set; }

        public int FiTerminalState { get; set; }

        public dynamic ToInt()
        {
            throw new System.NotImplementedException();
        }
    }
}
