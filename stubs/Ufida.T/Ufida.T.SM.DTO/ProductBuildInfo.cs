// Stand-in for Ufida.T.SM.DTO.ProductBuildInfo: the edition that the installed product runs as.
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.DTO
{
    public class ProductBuildInfo : Ufida.T.SA.Interface.IProductBuildInfo
    {
        public VersionTypeEnum VersionType { get; set; }

        public string ProductFlag { get; set; }

        public SpecialEditionType SpecialEdition { get; set; }

        public string ProductVersion { get; set; }
    }
}
