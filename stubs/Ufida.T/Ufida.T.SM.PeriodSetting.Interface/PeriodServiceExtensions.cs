// Stand-in for the period service's form of GetPeriodInfo that takes the period by ref (the form-report pages call it
// so, other pages with out): C# can't overload on ref and out, so the ref form hands on to the out one.
namespace Ufida.T.SM.PeriodSetting.Interface
{
    public static class PeriodServiceExtensions
    {
        /// <summary>As GetPeriodInfo(year, month, out period): 0 and the period where there is one; else non-zero, and the
        /// period passed in is left as it was.</summary>
        public static int GetPeriodInfo(this IPeriodService service, int year, int month, ref Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodDTO)
        {
            Ufida.T.SM.PeriodSetting.DTO.PeriodDTO found;
            int result = service.GetPeriodInfo(year, month, out found);
            if (result == 0)
            {
                periodDTO = found;
            }
            return result;
        }
    }
}
