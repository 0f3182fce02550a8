// Stand-in for Ufida.T.AA.Interface.IQualityInspectCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IQualityInspectCommon
    {
        System.Collections.IList FindInspectProjectDetails(string p0, string exp);

        dynamic FindDetailByID(string id);
    }
}
