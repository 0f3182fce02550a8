// Stand-in for Ufida.T.CM.Interface.ICMCommonService, which no part holds: written from its callers.
using System;

namespace Ufida.T.CM.Interface
{
    public interface ICMCommonService
    {
        void UpdateInterval(System.Collections.ArrayList arList, string reportName, string fieldName);

        System.Collections.ArrayList GetInterval(string reportName, string fieldName);

        System.Collections.ArrayList GetIntervalName(System.Collections.ArrayList daysList, decimal devValue);
    }
}
