// Stand-in for the platform's implementation of ISYSAccInformationService: the system's record of each account set's
// options (the functions it enabled), kept in memory by the signed-in user's data source.
using System.Collections.Generic;
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.SM.DTO.Account
{
    public class SYSAccInformationService : ISYSAccInformationService
    {
        private static readonly Dictionary<string, Dictionary<string, AccInformationDTO>> accounts = new Dictionary<string, Dictionary<string, AccInformationDTO>>();

        /// <summary>Records the options of the signed-in user's account set, in place of the ones of their names.</summary>
        public void Update(List<AccInformationDTO> acclistDto)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            string dataSource = user == null ? string.Empty : user.DataSource ?? string.Empty;
            lock (accounts)
            {
                Dictionary<string, AccInformationDTO> options;
                if (!accounts.TryGetValue(dataSource, out options))
                {
                    accounts[dataSource] = options = new Dictionary<string, AccInformationDTO>(System.StringComparer.OrdinalIgnoreCase);
                }
                foreach (AccInformationDTO option in acclistDto)
                {
                    options[option.Name ?? string.Empty] = option;
                }
            }
        }
    }
}
