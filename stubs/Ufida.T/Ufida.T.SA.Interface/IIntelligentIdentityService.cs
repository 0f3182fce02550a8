// Stand-in for Ufida.T.SA.Interface.IIntelligentIdentityService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface IIntelligentIdentityService
    {
        void IntelligentIdentityProgress(string templateName, object progress);
    }
}
