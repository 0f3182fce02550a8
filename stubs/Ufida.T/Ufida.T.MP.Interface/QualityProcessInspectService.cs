// Stand-in for the quality module's process inspection service (IQualityProcessInspect), which no part holds: the
// process inspections (QMT24) are the quality module's vouchers, which nothing makes or keeps here.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public class QualityProcessInspectService : IQualityProcessInspect
    {
        /// <summary>The inspections that use each manufacture order, by its code: no process inspection is kept here, so
        /// none uses any.</summary>
        public Dictionary<string, string> ManufacturerOrderIsUsedByQMT24(List<string> p0)
        {
            return new Dictionary<string, string>();
        }

        public List<dynamic> FindDetailList(string p0, string where11)
        {
            throw new NotImplementedException();
        }
    }
}
