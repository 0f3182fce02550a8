// Stand-in for Ufida.T.GL.Interface.IDataCheckService, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.Interface
{
    public interface IDataCheckService
    {
        object GetSessionValue(string aiSessionkey);
    }
}
