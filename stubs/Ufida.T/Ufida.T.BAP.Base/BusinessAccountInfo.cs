// Stand-in for the account set's information that the platform's BusinessContext.AccountInfo gives: read from the account option service.
using Ufida.T.SM.AccountOption.Interface;

namespace Ufida.T.BAP.Base
{
    public class BusinessAccountInfo
    {
        private static IAccountOptionService Options
        {
            get { return Ufida.T.EAP.Aop.ServiceFactory.getService<IAccountOptionService>(); }
        }

        /// <summary>True where the option of the name is set to "1" or "true"; an option that isn't set is false.</summary>
        internal static bool IsSet(string name)
        {
            object value = Options.GetAccValue(null, name);
            string text = value == null ? "" : value.ToString().Trim();
            return text == "1" || string.Equals(text, "true", System.StringComparison.OrdinalIgnoreCase);
        }

        public int QuantityPrecision
        {
            get { return Options.GetQuantityDecimalDigits("QuantityPrecision"); }
        }

        public int PricePrecision
        {
            get { return Options.GetPriceDecimalDigits("PricePrecision"); }
        }

        public int ExchangeRatePrecision
        {
            get { return Options.GetPriceDecimalDigits("ExchangeRatePrecision"); }
        }

        public int ProportionRatePrecision
        {
            get { return Options.GetPriceDecimalDigits("ProportionRatePrecision"); }
        }

        public bool HasMultiCurrency
        {
            get { return IsSet("HasMultiCurrency"); }
        }

        public bool HasPUProcessMerge
        {
            get { return IsSet("HasPUProcessMerge"); }
        }

        public bool HasSAProcessMerge
        {
            get { return IsSet("HasSAProcessMerge"); }
        }

        /// <summary>The general ledger's options of the account set.</summary>
        public BusinessGLInfo GlInfo
        {
            get { return new BusinessGLInfo(); }
        }

        /// <summary>True where the function of the name (Manufacture, PS) is enabled: its option is set to "1".</summary>
        public bool IsFunctionEnable(string functionName)
        {
            return IsSet(functionName);
        }
    }
}
