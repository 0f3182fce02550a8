using Ufida.T.MP.DTO;
using Ufida.T.PU.Interface;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The purchase options that the highest price pages call; the highest price password is checked by the
    /// highest price control.
    /// </summary>
    public class PurchaseOptionForHighestPrice : PurchaseOptionService, IPurchaseOption
    {
        public bool VerfiyHighestPricePassWord(string password)
        {
            return ((MrpHighestPriceControlForPurchaseOrder)HighestPriceControlFactory.Create(typeof(MRPSuggestionDTO))).VerfiyHighestPricePassWord(password);
        }
    }
}
