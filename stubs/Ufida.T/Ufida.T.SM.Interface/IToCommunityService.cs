// Stand-in for Ufida.T.SM.Interface.IToCommunityService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Interface
{
    public interface IToCommunityService
    {
        System.Collections.Hashtable GetTemplateInfo(string productVersion, int p1, string voucherName, string empty);
    }
}
