// Stand-in for Ufida.T.SA.Interface.IAvailableControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface IAvailableControl
    {
        void Audit(Ufida.T.SA.DTO.QuantityControlParam param);

        void Create(Ufida.T.SA.DTO.QuantityControlParam param);

        void Update(Ufida.T.SA.DTO.QuantityControlParam param);

        void Delete(Ufida.T.SA.DTO.QuantityControlParam param);

        void Unaudit(Ufida.T.SA.DTO.QuantityControlParam param);
    }
}
