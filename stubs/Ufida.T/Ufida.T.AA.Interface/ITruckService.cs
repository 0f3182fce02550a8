// Stand-in for Ufida.T.AA.Interface.ITruckService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface ITruckService
    {
        Ufida.T.AA.DTO.TruckDTO FindByIdNoAuth(object idTransVehicle);
    }
}
