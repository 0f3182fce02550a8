// Stand-in for Ufida.T.EAP.Privilege.Interface.IProductPolicy, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IProductPolicy
    {
        bool CanRestore(Ufida.T.EAP.DataStruct.Context.VersionTypeEnum backupFileVersion, Ufida.T.EAP.DataStruct.Context.VersionTypeEnum versionType);
    }
}
