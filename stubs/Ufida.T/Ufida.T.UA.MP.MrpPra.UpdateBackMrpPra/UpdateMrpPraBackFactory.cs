// Stand-in for Ufida.T.UA.MP.MrpPra.UpdateBackMrpPra.UpdateMrpPraBackFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra.UpdateBackMrpPra
{
    public class UpdateMrpPraBackFactory
    {
        public static dynamic Instance { get; set; } = new UpdateMrpPraBackFactory();

        /// <summary>The adapter that gives the suggestions of type T that a voucher's lines were made from their executed
        /// quantities (ExecutedQuantity, ExecutedQuantity2).</summary>
        public Ufida.T.BAP.BusinessApplication.BusinessVoucher.UpdateBackFacade Create<T>(Ufida.T.EAP.Domains.DTO newDto, Ufida.T.EAP.Domains.DTO oldDto)
        {
            return new Ufida.T.BAP.BusinessApplication.BusinessVoucher.UpdateBackFacade(typeof(T), "ExecutedQuantity", null);
        }
    }
}
