// Stand-in for Ufida.T.EAP.Aop.PageCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class PageCommon
    {
        /// <summary>The element id of the form reports' spreadsheet control in the page (the appSettings TUFOCellName, else
        /// "Cell1"); the control itself is a browser plug-in, not rebuilt.</summary>
        public static string GetCellName()
        {
            return System.Configuration.ConfigurationManager.AppSettings["TUFOCellName"] ?? "Cell1";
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

        /// <summary>The account set's first period: its enable period.</summary>
        public static Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetAccountYear()
        {
            return ServiceFactory.getService<Ufida.T.SM.PeriodSetting.Interface.IPeriodService>().GetEnablePeriodInfo();
        }

        /// <summary>Whether the text is a GUID.</summary>
        public static bool IsGuidValidate(string infoId)
        {
            Guid guid;
            return Guid.TryParse(infoId, out guid);
        }

        /// <summary>The colour value that the spreadsheet control takes for red, green and blue (each 0-255): red + green * 256
        /// + blue * 65536.</summary>
        public static object GetRgb(string red, string green, string blue)
        {
            return Convert.ToInt32(red) + Convert.ToInt32(green) * 256 + Convert.ToInt32(blue) * 65536;
        }

        public static AccountType GetAccountType()
        {
            throw new NotImplementedException();
        }
    }
}
