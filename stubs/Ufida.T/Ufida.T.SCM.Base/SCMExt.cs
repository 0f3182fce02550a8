// Stand-in for Ufida.T.SCM.Base.SCMExt, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SCM.Base
{
    public class SCMExt
    {
        /// <summary>The value's text; empty where it holds none.</summary>
        public static string ToStr(object refreshSrc)
        {
            return ToStr(refreshSrc, string.Empty);
        }

        public static dynamic ValueOf(DataRow p0, string p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The voucher's field as T; T's default where it holds none.</summary>
        public static T GetFieldValue<T>(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string p1)
        {
            return saleOrderDTO.GetFieldValue<T>(p1);
        }

        /// <summary>Whether the value is null, DBNull or empty text.</summary>
        public static bool IsNullOrEmpty(object code)
        {
            return code == null || code is DBNull || code.ToString().Length == 0;
        }

        /// <summary>The value as an int; the default where it holds none or no number.</summary>
        public static dynamic ToInt(object p0, int p1)
        {
            int value;
            return p0 != null && int.TryParse(p0.ToString(), out value) ? value : p1;
        }

        /// <summary>The value's text; the default where it holds none.</summary>
        public static dynamic ToStr(object p0, string empty)
        {
            return p0 == null || p0 is DBNull ? empty : p0.ToString();
        }

        /// <summary>The value as a date; the default where it holds none or no date.</summary>
        public static DateTime ToDate(object startTime, DateTime minValue)
        {
            DateTime value;
            return startTime is DateTime ? (DateTime)startTime
                : startTime != null && DateTime.TryParse(startTime.ToString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out value) ? value : minValue;
        }

        /// <summary>The value, or the default where it is null.</summary>
        public static decimal ToDecimal(decimal? substituteQuantity, decimal p1)
        {
            return substituteQuantity ?? p1;
        }

        /// <summary>The voucher's field as T; T's default where it holds none.</summary>
        public static T GetFieldValue<T>(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, string p1)
        {
            return saleDeliveryDTO.GetFieldValue<T>(p1);
        }
    }
}
