// Stand-in for the platform's account option service (IAccountOptionService): the product's table of options by function is
// not in this repository, so each enabled item names the option of its own name.
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SM.AccountOption.Interface
{
    public class AccountOptionService : IAccountOptionService
    {
        public IList<string> GetSetName(IList<string> enabledNames)
        {
            return (enabledNames ?? new List<string>()).Distinct().ToList();
        }

        public bool IsValidOfHPPassword(string passWord)
        {
            throw new System.NotImplementedException();
        }

        public string EncryptToHash(string password)
        {
            throw new System.NotImplementedException();
        }

        public object GetAccValue(object p0, string p1)
        {
            throw new System.NotImplementedException();
        }

        public object GetAccValue<T>(string p0)
        {
            throw new System.NotImplementedException();
        }

        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string sysID, string name)
        {
            throw new System.NotImplementedException();
        }

        public int GetPriceDecimalDigits(string p0)
        {
            throw new System.NotImplementedException();
        }

        public int GetQuantityDecimalDigits(string p0)
        {
            throw new System.NotImplementedException();
        }

        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string p0)
        {
            throw new System.NotImplementedException();
        }

        public void Update(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO dtoInfo)
        {
            throw new System.NotImplementedException();
        }

        public dynamic GetAccountInfoByName(string empty, string p1)
        {
            throw new System.NotImplementedException();
        }

        public void ClearAccountInfoCache(string dataSource)
        {
            throw new System.NotImplementedException();
        }

        public IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> GetAccountInfoList(string condition)
        {
            throw new System.NotImplementedException();
        }

        public bool IsClassByProduct(string p0)
        {
            throw new System.NotImplementedException();
        }

        public bool IsClassByUnit(string p0)
        {
            throw new System.NotImplementedException();
        }

        public bool IsCargoManagement(string p0)
        {
            throw new System.NotImplementedException();
        }

        public bool IsHasProtectQualityPeriod(string p0)
        {
            throw new System.NotImplementedException();
        }

        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO FindRowForAdmin(string p0, string p1)
        {
            throw new System.NotImplementedException();
        }

        public bool UpdateForAdmin(string accountDSName, Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info_glarap)
        {
            throw new System.NotImplementedException();
        }
    }
}
