// Stand-in for the platform's partner address service (IPartnerAddressService), which no part holds: the partners'
// delivery addresses, kept in AA_PartnerAddress: read with the SQL that the page gives, created and updated as given.
using System;
using System.Data.SqlClient;
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public class PartnerAddressService : IPartnerAddressService
    {
        /// <summary>The rows that the given SQL selects.</summary>
        public Ufida.T.EAP.Data.UFTable FindUFTable(string strSql)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(strSql);
        }

        /// <summary>Writes the address over the row of its ID, with a new version (ts).</summary>
        public void Update(object partneraddressDTO)
        {
            Save("update AA_PartnerAddress set code = @code, isDefaultAddress = @isDefaultAddress, IdProvince = @IdProvince, IdCity = @IdCity, "
                + "IdDistrict = @IdDistrict, shipmentAddress = @shipmentAddress, Coordinate = @Coordinate, idpartner = @idpartner, ts = @ts where id = @id",
                (PartnerAddressDTO)partneraddressDTO);
        }

        /// <summary>Adds the address as a new row, numbered after the last.</summary>
        public void Create(object partneraddressDTO)
        {
            Save("insert into AA_PartnerAddress (id, code, isDefaultAddress, IdProvince, IdCity, IdDistrict, shipmentAddress, Coordinate, idpartner, ts) "
                + "select coalesce(max(id), 0) + 1, @code, @isDefaultAddress, @IdProvince, @IdCity, @IdDistrict, @shipmentAddress, @Coordinate, @idpartner, @ts from AA_PartnerAddress",
                (PartnerAddressDTO)partneraddressDTO);
        }

        private static void Save(string sql, PartnerAddressDTO address)
        {
            Func<object, object> id = value => string.IsNullOrEmpty(Convert.ToString(value)) ? null : Convert.ToString(value);
            Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeNonQuery(sql, new[]
            {
                new SqlParameter("@id", id((object)address.ID) ?? DBNull.Value),
                new SqlParameter("@code", (object)address.Code ?? DBNull.Value),
                new SqlParameter("@isDefaultAddress", (object)(address.IsDefaultAddress ? 1 : 0)),
                new SqlParameter("@IdProvince", id(address.IdProvince) ?? DBNull.Value),
                new SqlParameter("@IdCity", id(address.IdCity) ?? DBNull.Value),
                new SqlParameter("@IdDistrict", id(address.IdDistrict) ?? DBNull.Value),
                new SqlParameter("@shipmentAddress", (object)address.ShipmentAddress ?? DBNull.Value),
                new SqlParameter("@Coordinate", (object)address.Coordinate ?? DBNull.Value),
                new SqlParameter("@idpartner", (object)address.Idpartner ?? DBNull.Value),
                new SqlParameter("@ts", DateTime.Now.Ticks.ToString())
            });
        }
    }
}
