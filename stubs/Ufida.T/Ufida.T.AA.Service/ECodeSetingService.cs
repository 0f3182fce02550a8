// Stand-in for the platform's electronic code setting service (IECodeSetingService): the account set's one setting,
// kept in memory as it was last saved (a new, empty one before that).
using System;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;

namespace Ufida.T.AA.Service
{
    public class ECodeSetingService : IECodeSetingService
    {
        private ECodeSetingDTO setting = new ECodeSetingDTO();

        public ECodeSetingDTO GetECodeSetingDTO()
        {
            return setting;
        }

        /// <summary>Nothing is cached apart from the setting itself.</summary>
        public void ResetEcodeSetingCache()
        {
        }

        public void Save(ECodeSetingDTO ecodeSetingDto)
        {
            setting = ecodeSetingDto;
        }
    }
}
