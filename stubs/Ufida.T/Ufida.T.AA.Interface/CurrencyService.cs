// Stand-in for the platform's currency service (ICurrencyService): a currency needs a code, a name and a sign.
using Ufida.T.AA.DTO;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.AA.Interface
{
    public class CurrencyService : ICurrencyService
    {
        /// <summary>True for a whole currency; a BusinessException naming the first empty field otherwise.</summary>
        public bool CheckCurrency(CurrencyDTO currency)
        {
            Require(currency.Code, "Code");
            Require(currency.Name, "Name");
            Require(currency.CurrencySign, "CurrencySign");
            return true;
        }

        private static void Require(string value, string field)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new BusinessException("CurrencyFieldEmpty", "The currency's " + field + " is empty.") { OperatingValue = field };
            }
        }

        public Ufida.T.AA.DTO.CurrencyDTO FindById(int idcurrency)
        {
            throw new System.NotImplementedException();
        }

        public Ufida.T.AA.DTO.CurrencyDTO FindById(string idcurrency)
        {
            throw new System.NotImplementedException();
        }

        public Ufida.T.AA.DTO.CurrencyDTO GetNative()
        {
            throw new System.NotImplementedException();
        }
    }
}
