// Stand-in for Ufida.T.SM.AccountInfo.DTO.AccInformationDTO: one option of an account set (system, id, name, value).
using Ufida.T.SM.PeriodSetting.DTO;

namespace Ufida.T.SM.AccountInfo.DTO
{
    public class AccInformationDTO
    {
        public string SysID { get; set; }

        public string InfoID { get; set; }

        public string Name { get; set; }

        public string Caption { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }

        public string Default { get; set; }

        public bool IsVisible { get; set; }

        public bool IsEnable { get; set; }

        public int OptionType { get; set; }

        public PeriodDTO EnablePeriod { get; set; }

        public int idEnablePeriod { get; set; }
    }
}
