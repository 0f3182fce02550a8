// Stand-in for Ufida.T.UIP.Util.GetAAData, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Util
{
    public class GetAAData
    {
        public static Ufida.T.AA.DTO.UnitDTO GetUnitDTO(string unitID)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.PersonDTO GetPersonDTO(string idPerson)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.PartnerDTO GetPartnerDTO(string idPartner)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.Domains.DTO GetDepartmentDTO(object idmanufactureplant)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.PartnerDTO GetPartner(object idpartner)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetInventoryDTO(object inventoryID)
        {
            throw new NotImplementedException();
        }

        public static int GetBomDepthWithoutPhantom(object p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
