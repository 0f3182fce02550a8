// Stand-in for the platform's account option service (IAccountOptionService): the product's table of options by function is
// not in this repository, so each enabled item names the option of its own name. The options are kept in memory and
// written to EAP_AccInformation, which the given SQL reads.
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SM.AccountOption.Interface
{
    public class AccountOptionService : IAccountOptionService
    {
        private readonly Dictionary<string, Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> options =
            new Dictionary<string, Ufida.T.SM.AccountInfo.DTO.AccInformationDTO>(System.StringComparer.OrdinalIgnoreCase);

        public IList<string> GetSetName(IList<string> enabledNames)
        {
            return (enabledNames ?? new List<string>()).Distinct().ToList();
        }

        /// <summary>True where the password is the highest price password (the option HighestPricePassword) set for the account set.</summary>
        public bool IsValidOfHPPassword(string passWord)
        {
            object password = GetAccValue(null, "HighestPricePassword");
            return password != null && Equals(System.Convert.ToString(password), passWord);
        }

        public string EncryptToHash(string password)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>The value of the option of the name, or null where none is set; where the first argument is a type, the
        /// value as that type; where none, a value written as a bool ("True", "False") as a bool.</summary>
        public object GetAccValue(object p0, string p1)
        {
            var info = GetAccountInfo(null, p1);
            object value = info == null ? null : info.Value;
            System.Type type = p0 as System.Type;
            bool flag;
            if (type == null && bool.TryParse(value as string, out flag))
            {
                return flag;
            }
            return value == null || type == null ? value : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Whether the option of the name is on ("1" or "true").</summary>
        private bool IsOn(string name)
        {
            string value = System.Convert.ToString(GetAccValue(null, name));
            return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The value of the option of the name in the option group T (the options are kept by name), or null.</summary>
        public object GetAccValue<T>(string p0)
        {
            return GetAccValue(null, p0);
        }

        /// <summary>The option of the name as last updated; else, where the application's settings name it, that value; else null.</summary>
        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string sysID, string name)
        {
            lock (options)
            {
                Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info;
                if (name != null && options.TryGetValue(name, out info))
                {
                    return info;
                }
            }
            string value = name == null ? null : System.Configuration.ConfigurationManager.AppSettings[name];
            return value == null ? null : new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = sysID, Name = name, Value = value };
        }

        /// <summary>The digits that the option of the name (PricePrecision, PriceIntegeration) sets; an option that isn't set is refused.</summary>
        public int GetPriceDecimalDigits(string p0)
        {
            object value = GetAccValue(null, p0);
            if (value == null)
            {
                throw new System.InvalidOperationException("The account option " + p0 + " is not set.");
            }
            return System.Convert.ToInt32(value);
        }

        /// <summary>The digits that the option of the name (QuantityPrecision) sets; an option that isn't set is refused.</summary>
        public int GetQuantityDecimalDigits(string p0)
        {
            return GetPriceDecimalDigits(p0);
        }

        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string p0)
        {
            return GetAccountInfo(null, p0);
        }

        /// <summary>Keeps the option, and writes it to EAP_AccInformation, where the given SQL reads the options.</summary>
        public void Update(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO dtoInfo)
        {
            lock (options)
            {
                options[dtoInfo.Name] = dtoInfo;
            }
            Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeNonQuery("insert into EAP_AccInformation (sysid, name, value) values (@sysid, @name, @value)"
                + " on conflict (sysid, name) do update set value = excluded.value", new[]
                {
                    new System.Data.SqlClient.SqlParameter("@sysid", dtoInfo.SysID ?? string.Empty), new System.Data.SqlClient.SqlParameter("@name", dtoInfo.Name),
                    new System.Data.SqlClient.SqlParameter("@value", (object)dtoInfo.Value ?? System.DBNull.Value),
                });
        }

        /// <summary>Keeps each of the options given; true once all are kept.</summary>
        public bool Update(List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> infos)
        {
            foreach (Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info in infos)
            {
                Update(info);
            }
            return true;
        }

        public dynamic GetAccountInfoByName(string empty, string p1)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>Nothing to clear: the options are read where they are kept, with no cache.</summary>
        public void ClearAccountInfoCache(string dataSource)
        {
        }

        /// <summary>The options named by the condition (Name in ('a','b')) that are set, in the condition's order.</summary>
        public IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> GetAccountInfoList(string condition)
        {
            var list = System.Text.RegularExpressions.Regex.Match(condition ?? "", @"^\s*Name\s+in\s*\(([^)]*)\)\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!list.Success)
            {
                throw new System.ArgumentException("Only a condition Name in (...) is read: " + condition);
            }
            return System.Text.RegularExpressions.Regex.Matches(list.Groups[1].Value, "'([^']*)'").Cast<System.Text.RegularExpressions.Match>()
                .Select(m => GetAccountInfo(null, m.Groups[1].Value)).Where(o => o != null).ToList();
        }

        public bool IsClassByProduct(string p0)
        {
            return IsOn(p0);
        }

        public bool IsClassByUnit(string p0)
        {
            return IsOn(p0);
        }

        public bool IsCargoManagement(string p0)
        {
            return IsOn(p0);
        }

        public bool IsHasProtectQualityPeriod(string p0)
        {
            return IsOn(p0);
        }

        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO FindRowForAdmin(string p0, string p1)
        {
            throw new System.NotImplementedException();
        }

        public bool UpdateForAdmin(string accountDSName, Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info_glarap)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateAccInformation(string dataSource, Ufida.T.SM.AccountInfo.DTO.AccInformationDTO accountInfo, bool p2)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>Whether the function-enable wizard may still change the option of the name: an option is fixed once
        /// business data rests on it, and no business data is kept for the options here (as FunctionEnableService's
        /// data status says), so each may.</summary>
        public bool AccValidatFunctionEnabled(string p0)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable>().GetDataStatus(GetAccountInfo(null, p0), 2) != "FunPeriodChange";
        }

        public bool AccValidat(string accCode)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateAccInformation(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO each)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateForCreateAccount(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO each, string dataSource)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>Tells the other servers' caches of the options changed: there is one server and no cache, so none to tell.</summary>
        public void SynCache()
        {
        }
    }
}
