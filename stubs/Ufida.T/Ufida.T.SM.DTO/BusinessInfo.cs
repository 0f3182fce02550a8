// Stand-in for Ufida.T.SM.DTO.BusinessInfo: the purchase (card, key, edition) that a cloud tenant's session carries.
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.DTO
{
    public class BusinessInfo
    {
        public string CardNo { get; set; }

        public string CDKey { get; set; }

        public string BuyInfos { get; set; }

        public VersionTypeEnum? VersionType { get; set; }

        public string DsName { get; set; }
    }
}
