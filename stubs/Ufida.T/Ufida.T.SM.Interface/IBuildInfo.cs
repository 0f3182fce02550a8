// Stand-in for Ufida.T.SM.Interface.IBuildInfo: the edition of the installed product.
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.DTO;

namespace Ufida.T.SM.Interface
{
    public interface IBuildInfo
    {
        ProductBuildInfo GetProductBuildInfo();

        void SetProductVersion(VersionTypeEnum versionType);

        dynamic GetPatchBuildInfo();
    }
}
