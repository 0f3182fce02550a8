// Stand-in for Ufida.T.SCM.Base.SCMFormat, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMFormat
    {
        /// <summary>The account set's quantity precision (the account option QuantityPrecision; 2 where none is set).</summary>
        public static dynamic GetQuantityPrecision()
        {
            return Precision("QuantityPrecision");
        }

        internal static int Precision(string option)
        {
            object value = AccountOption(option);
            return value == null || Convert.ToString(value) == "" ? 2 : Convert.ToInt32(value);
        }

        /// <summary>The value of the account option of the name, or null.</summary>
        public static object AccountOption(string name)
        {
            var info = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().GetAccountInfo(name);
            return info == null ? null : info.Value;
        }

        public static decimal? FormatPrice(decimal origTaxPriceValue)
        {
            return Math.Round((decimal)origTaxPriceValue, GetPricePrecision(), MidpointRounding.AwayFromZero);
        }

        /// <summary>The quantity (0 where there is none) rounded half away from zero to the quantity precision.</summary>
        public static decimal FormatQuantity(object quantity)
        {
            return Math.Round(quantity == null ? 0m : Convert.ToDecimal(quantity), (int)GetQuantityPrecision(), MidpointRounding.AwayFromZero);
        }

        /// <summary>The account set's price precision (the account option PricePrecision; 2 where none is set).</summary>
        public static int GetPricePrecision()
        {
            return Precision("PricePrecision");
        }

        /// <summary>The amount (0 where there is none) rounded half away from zero to cents (no amount precision is set here).</summary>
        public static decimal FormatAmount(object p0)
        {
            return Math.Round(p0 == null ? 0m : Convert.ToDecimal(p0), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>A price held as a number or as text (null or empty where there is none), rounded as above.</summary>
        public static decimal? FormatPrice(object price)
        {
            return price == null || price as string == string.Empty ? (decimal?)null : FormatPrice(Convert.ToDecimal(price, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>The quantity rounded to the quantity precision, with no trailing zeros (its valid decimals).</summary>
        public static dynamic FormatQuantityIsControlQuantityValidDecimal(decimal p0)
        {
            return FormatQuantity(p0) / 1.000000000000000000000000000000000m;
        }

        public static dynamic FormatDecimal(object origTaxAmount, object p1)
        {
            throw new NotImplementedException();
        }

        public static int FormatExchangeRate(decimal? p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>The date as the vouchers show it (yyyy-MM-dd); empty where none is given.</summary>
        public static dynamic FormatDate(object voucherDate)
        {
            return voucherDate == null || voucherDate is string && (string)voucherDate == string.Empty ? string.Empty : Convert.ToDateTime(voucherDate).ToString("yyyy-MM-dd");
        }

        /// <summary>As above, as text (0 where there is none).</summary>
        public static string FormatQuantityIsControlQuantityValidDecimal(object p0)
        {
            return FormatQuantityIsControlQuantityValidDecimal(FormatQuantity(p0)).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The price rounded to the price precision, with no trailing zeros (0 where there is none).</summary>
        public static dynamic FormatPriceIsControlPriceValidDecimal(decimal? p0)
        {
            return FormatPrice(p0.GetValueOrDefault()).Value / 1.000000000000000000000000000000000m;
        }

        /// <summary>An invoice's price, rounded as a price (the account set's price precision).</summary>
        public static decimal? FormatInvoicePrice(decimal? p0)
        {
            return FormatPrice(p0);
        }
    }
}
