// Stand-in for Ufida.T.EAP.DataStruct.TPDateTime, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct
{
    public class TPDateTime
    {
        /// <summary>The forms in which ToString writes a date.</summary>
        public enum ToStringStyle
        {
            Date,
            DateOnly,
            DateTime24HourSecond,
            DefaultV2_0,
            ShortDateStyle,
            ShortDateStyle2,
            Simple,
            Standard,
            Stander,
            TimeZoneFormat,
            TypeDate,
            TypeLastDate,
            YMD,
            type1
        }
        public static dynamic ToSQLStyle { get; set; }
        public static dynamic ToDateTimeStyle { get; set; }

        public static string ToSQL(object p0)
        {
            throw new NotImplementedException();
        }

        public static string ToString(DateTime voucherDate)
        {
            throw new NotImplementedException();
        }

        public static DateTime DBToDateTime(object p0)
        {
            throw new NotImplementedException();
        }

        public static DateTime ToDateTime(object p0)
        {
            return Convert.ToDateTime(p0);
        }

        public static DateTime ToDateTime(object p0, object beginOfDay)
        {
            throw new NotImplementedException();
        }

        /// <summary>The date in the form: DateOnly as year-month-day, Standard as that and the time of day to the second.</summary>
        public static string ToString(object availableQuantityDate, object simple)
        {
            DateTime date = Convert.ToDateTime(availableQuantityDate);
            switch (simple is ToStringStyle ? (ToStringStyle)simple : (ToStringStyle)(-1))
            {
                case ToStringStyle.DateOnly:
                    return date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                case ToStringStyle.Standard:
                    return date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                default:
                    throw new NotImplementedException();
            }
        }

        public static dynamic ToSQL(DateTime currentMonthStartDate, object firstSecondOfDay)
        {
            throw new NotImplementedException();
        }

        public static string ToSQL(object systemInuseDate, object dateAndTimeEndSecond)
        {
            throw new NotImplementedException();
        }
    }
}
