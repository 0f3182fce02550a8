// Stand-in for Ufida.T.BAP.Base.DataRecordEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base
{
    public class DataRecordEntity
    {
        public int TotalCount { get; set; }
    }
}
