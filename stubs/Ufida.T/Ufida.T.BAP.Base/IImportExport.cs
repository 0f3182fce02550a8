// Stand-in for Ufida.T.BAP.Base.IImportExport, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base
{
    public interface IImportExport
    {
        int GetImportFailedCount(string p0);
    }
}
