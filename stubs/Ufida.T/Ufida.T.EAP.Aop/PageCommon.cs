// Stand-in for Ufida.T.EAP.Aop.PageCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class PageCommon
    {
        public static string GetCellName()
        {
            throw new NotImplementedException();
        }

        public dynamic GetDefaulYear()
        {
            throw new NotImplementedException();
        }

        public dynamic GetDefaultMonth()
        {
            throw new NotImplementedException();
        }

        public string GetDefaultDeptName()
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetAccountYear()
        {
            throw new NotImplementedException();
        }

        public static bool IsGuidValidate(string infoId)
        {
            throw new NotImplementedException();
        }

        public static object GetRgb(string red, string green, string blue)
        {
            throw new NotImplementedException();
        }

        public static AccountType GetAccountType()
        {
            throw new NotImplementedException();
        }
    }
}
