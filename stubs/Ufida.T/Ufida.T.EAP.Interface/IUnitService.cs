// Stand-in for Ufida.T.EAP.Interface.IUnitService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IUnitService
    {
        dynamic FindById(object idUnit);
    }
}
