// Stand-in for Ufida.T.EAP.DataStruct.TPDateTime, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct
{
    public class TPDateTime
    {
        public static dynamic ToStringStyle { get; set; }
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

        public static string ToString(object availableQuantityDate, object simple)
        {
            throw new NotImplementedException();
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
