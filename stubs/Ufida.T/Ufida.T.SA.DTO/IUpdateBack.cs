// Stand-in for Ufida.T.SA.DTO.IUpdateBack<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public interface IUpdateBack<T>
    {
        void Delete(object saleDeliveryOldDTO);

        void DeleteSetSourceRelation(object clone);

        void CreateSetSourceRelation(object saleDelivery);

        void Create(object saleDelivery);

        void UpdateSetSourceRelation(object updateOldDTO, object saleDeliveryOldDTO);

        void Update(object updateOldDTO, object oldDto);
    }
}
