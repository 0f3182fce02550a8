// Stand-in for Ufida.T.MP.DTO.MPComm, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class MPComm
    {
        public static void FindInventoryUnitPriceList(IList<Ufida.T.EAP.Domains.DTO> dtoList)
        {
            throw new NotImplementedException();
        }

        public static void SyncReferencePropertiesForInventory(IList<Ufida.T.EAP.Domains.DTO> dtoList)
        {
            throw new NotImplementedException();
        }

        public static void SetBarCodeInfo(object dto, string p1)
        {
            // The vouchers' bar and QR codes are the platform's print feature, not rebuilt: a voucher keeps none here.
        }

        public static object getPRAUser()
        {
            throw new NotImplementedException();
        }

        public static void Log(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        public static bool IsEnableAndHaveAuth(string p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }

        public static void SyncReferencePropertiesCommon(IList<MRPSuggestionDTO> lstSuggest)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.Data.UFTable FindTable(MRPSuggestionDTO p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
