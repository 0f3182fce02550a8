// Stand-in for Ufida.T.BAP.Base.IEntityFindService<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base
{
    public interface IEntityFindService<T>
    {
        T FindByIdNoAuth(object employeeId);
    }
}
