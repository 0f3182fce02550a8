// Stand-in for Ufida.T.UIP.SystemManager, which no part holds: written from its callers. It hands the page's script the
// account set's precisions (the account options QuantityPrecision and PricePrecision) as variables of those names.
using System;

namespace Ufida.T.UIP
{
    public class SystemManager
    {
        /// <summary>Registers "var QuantityPrecision=n;var PricePrecision=n;" for the options that the account set holds.</summary>
        public static void RegisterDecimalDigit(System.Web.UI.Page page)
        {
            var options = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>();
            var script = new System.Text.StringBuilder();
            foreach (string name in new[] { "QuantityPrecision", "PricePrecision" })
            {
                object value = options.GetAccValue(null, name);
                int digits;
                if (value != null && int.TryParse(Convert.ToString(value), out digits))
                {
                    script.Append("var ").Append(name).Append('=').Append(digits).Append(';');
                }
            }
            page.ClientScript.RegisterStartupScript(typeof(SystemManager), "DecimalDigit", script.ToString(), true);
        }
    }
}
