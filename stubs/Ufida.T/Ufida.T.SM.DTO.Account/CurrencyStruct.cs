// Stand-in for Ufida.T.SM.DTO.Account.CurrencyStruct: the local currency that the account set-up wizard keeps.
namespace Ufida.T.SM.DTO.Account
{
    public class CurrencyStruct
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string currencySign { get; set; }
    }
}
