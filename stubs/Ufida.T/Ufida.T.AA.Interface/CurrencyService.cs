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

        /// <summary>The currency of the ID in the currency archive (AA_Currency), or null.</summary>
        public Ufida.T.AA.DTO.CurrencyDTO FindById(int idcurrency)
        {
            System.Data.DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name, currencysign, isnative from AA_Currency where id = @id", new System.Collections.Generic.Dictionary<string, object> { { "@id", idcurrency } }).DataTable;
            if (table.Rows.Count == 0)
            {
                return null;
            }
            System.Data.DataRow row = table.Rows[0];
            return new CurrencyDTO { ID = row["id"], Code = System.Convert.ToString(row["code"]), Name = System.Convert.ToString(row["name"]),
                CurrencySign = System.Convert.ToString(row["currencysign"]), IsNative = System.Convert.ToInt32(row["isnative"]) == 1 };
        }

        public Ufida.T.AA.DTO.CurrencyDTO FindById(string idcurrency)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>The account set's native currency, from the currency archive (AA_Currency, isNative = 1): its rate is 1.</summary>
        public Ufida.T.AA.DTO.CurrencyDTO GetNative()
        {
            System.Data.DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name, currencysign from AA_Currency where isnative = @native order by id", new System.Collections.Generic.Dictionary<string, object> { { "@native", 1 } }).DataTable;
            if (table.Rows.Count == 0)
            {
                throw new BusinessException("NoNativeCurrency", "账套没有本位币");
            }
            System.Data.DataRow row = table.Rows[0];
            return new CurrencyDTO { ID = row["id"], Code = System.Convert.ToString(row["code"]), Name = System.Convert.ToString(row["name"]),
                CurrencySign = System.Convert.ToString(row["currencysign"]), IsNative = true, ExchangeRate = 1m,
                CalDirection = Ufida.T.SCM.Base.SCMEnum.Item("CalDirection", "00", "Multiply") };
        }
    }
}
