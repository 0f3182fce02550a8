// Stand-in for Ufida.T.MP.DTO.IDBSession, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface IDBSession
    {
        Ufida.T.EAP.Data.UFTable findTable(string sql);
    }
}
