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
        /// <summary>The forms in which ToSQL writes a date.</summary>
        public enum ToSQLStyle
        {
            All,
            Date,
            DateAndTimeEndSecond,
            DateOnly,
            FirstSecondOfDay,
            LastSecondOfDay,
            ShortDateEnd,
            withSeconds,
            yyyy_MM_dd
        }
        public static dynamic ToDateTimeStyle { get; set; }

        public static string ToSQL(object p0)
        {
            return ToSQL(p0, ToSQLStyle.All);
        }

        /// <summary>The date as a SQL literal: the day alone, its first or last second, or the date and time to the second.</summary>
        public static string ToSQL(object date, ToSQLStyle style)
        {
            string format = "yyyy-MM-dd HH:mm:ss";
            if (style == ToSQLStyle.Date || style == ToSQLStyle.DateOnly || style == ToSQLStyle.yyyy_MM_dd)
            {
                format = "yyyy-MM-dd";
            }
            else if (style == ToSQLStyle.FirstSecondOfDay)
            {
                format = "yyyy-MM-dd 00:00:00";
            }
            else if (style == ToSQLStyle.DateAndTimeEndSecond || style == ToSQLStyle.LastSecondOfDay || style == ToSQLStyle.ShortDateEnd)
            {
                format = "yyyy-MM-dd 23:59:59";
            }
            return "'" + Convert.ToDateTime(date).ToString(format, System.Globalization.CultureInfo.InvariantCulture) + "'";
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
                case ToStringStyle.DefaultV2_0:
                    return date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                case ToStringStyle.Standard:
                case ToStringStyle.Stander:
                    return date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
