// Stand-in for Ufida.T.SM.AccountOption.Interface.IAccountOptionService: which account options the enabled functions let the user set.
using System.Collections.Generic;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IAccountOptionService
    {
        IList<string> GetSetName(IList<string> enabledNames);

        bool IsValidOfHPPassword(string passWord);

        string EncryptToHash(string password);

        object GetAccValue(object p0, string p1);

        object GetAccValue<T>(string p0);

        Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string sysID, string name);

        int GetPriceDecimalDigits(string p0);

        int GetQuantityDecimalDigits(string p0);

        Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string p0);

        void Update(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO dtoInfo);

        bool Update(List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> infos);

        dynamic GetAccountInfoByName(string empty, string p1);

        void ClearAccountInfoCache(string dataSource);

        IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> GetAccountInfoList(string condition);

        bool IsClassByProduct(string p0);

        bool IsClassByUnit(string p0);

        bool IsCargoManagement(string p0);

        bool IsHasProtectQualityPeriod(string p0);

        Ufida.T.SM.AccountInfo.DTO.AccInformationDTO FindRowForAdmin(string p0, string p1);

        bool UpdateForAdmin(string accountDSName, Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info_glarap);

        void UpdateAccInformation(string dataSource, Ufida.T.SM.AccountInfo.DTO.AccInformationDTO accountInfo, bool p2);

        bool AccValidatFunctionEnabled(string p0);

        bool AccValidat(string accCode);

        void UpdateAccInformation(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO each);

        void UpdateForCreateAccount(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO each, string dataSource);

        void SynCache();
    }
}
