// Stand-in for Ufida.T.EAP.Dal.IDBSession, which no part holds: the session's interface, as its callers use it.
namespace Ufida.T.EAP.Dal
{
    public interface IDBSession
    {
        Ufida.T.EAP.Data.UFTable findTable(string sql);
    }
}
