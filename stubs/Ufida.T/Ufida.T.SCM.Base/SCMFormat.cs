// Stand-in for Ufida.T.SCM.Base.SCMFormat, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMFormat
    {
        /// <summary>The account set's quantity precision (the option QuantityPrecision; 2 where none is set).</summary>
        public static dynamic GetQuantityPrecision()
        {
            return Precision("QuantityPrecision");
        }

        internal static int Precision(string option)
        {
            Ufida.T.SM.Interface.ISystemOptionService options = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.Interface.ISystemOptionService>();
            string value = options == null ? null : options.GetValue(option);
            return string.IsNullOrEmpty(value) ? 2 : Convert.ToInt32(value);
        }

        public static decimal? FormatPrice(decimal origTaxPriceValue)
        {
            throw new NotImplementedException();
        }

        public static decimal FormatQuantity(object quantity)
        {
            throw new NotImplementedException();
        }

        /// <summary>The account set's price precision (the option PricePrecision; 2 where none is set).</summary>
        public static int GetPricePrecision()
        {
            return Precision("PricePrecision");
        }

        public static decimal FormatAmount(object p0)
        {
            throw new NotImplementedException();
        }

        public static decimal? FormatPrice(decimal? p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic FormatQuantityIsControlQuantityValidDecimal(decimal p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic FormatDecimal(object origTaxAmount, object p1)
        {
            throw new NotImplementedException();
        }

        public static int FormatExchangeRate(decimal? p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic FormatDate(object voucherDate)
        {
            throw new NotImplementedException();
        }

        public static string FormatQuantityIsControlQuantityValidDecimal(object p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic FormatPriceIsControlPriceValidDecimal(decimal? p0)
        {
            throw new NotImplementedException();
        }
    }
}
