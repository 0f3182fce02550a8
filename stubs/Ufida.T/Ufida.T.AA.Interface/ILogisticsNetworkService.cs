// Stand-in for Ufida.T.AA.Interface.ILogisticsNetworkService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface ILogisticsNetworkService
    {
        Ufida.T.SA.DTO.LogisticsNetworkDTO FindById(object idLogisticsNetwork);
    }
}
