// Stand-in for Ufida.T.SM.PeriodSetting.DTO.PeriodDTO: an accounting period of an account set.
namespace Ufida.T.SM.PeriodSetting.DTO
{
    public class PeriodDTO : Ufida.T.EAP.Domains.DTO
    {
        /// <summary>The period's ID (yyyyMM), typed: a call through a service's proxy with a dynamic argument loops in
        /// Mono's runtime binder. It is the DTO's own ID.</summary>
        public new int ID
        {
            get { return base.ID == null ? 0 : System.Convert.ToInt32((object)base.ID); }
            set { base.ID = value; }
        }

        public int CurrentPeriod { get; set; }

        public System.DateTime DBegin { get; set; }

        public int CurrentYear { get; set; }

        public bool IsBizTerminalClosing { get; set; }
        public System.DateTime BeginDate { get; set; }
        public dynamic ICurrentYear { get; set; }
        public dynamic IID { get; set; }

        public System.DateTime EndDate { get; set; }

        public int FiTerminalState { get; set; }

        public int IYear { get; set; }

        public string CAccID { get; set; }

        /// <summary>The period as a number that orders periods: year * 100 + period (202503).</summary>
        public int ToInt()
        {
            return CurrentYear * 100 + CurrentPeriod;
        }
    }
}
