// Stand-in for Ufida.T.AA.DR.Interface.IStore, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DR.Interface
{
    public interface IStore
    {
        Ufida.T.EAP.Domains.DTO FindById(string id);

        System.Collections.IList Query(object p0);
    }
}
