// Stand-in for Ufida.T.AA.Interface.ICurrencyService: the currencies of the account set.
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public interface ICurrencyService
    {
        bool CheckCurrency(CurrencyDTO currency);

        Ufida.T.AA.DTO.CurrencyDTO FindById(int idcurrency);

        Ufida.T.AA.DTO.CurrencyDTO FindById(string idcurrency);

        Ufida.T.AA.DTO.CurrencyDTO GetNative();
    }
}
