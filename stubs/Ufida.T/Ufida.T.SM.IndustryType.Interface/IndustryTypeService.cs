// Stand-in for the platform's industry service (IIndustryType): keeps the industries in memory; the product's industry
// data is not in this repository, so the list starts empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SM.IndustryType.DTO;

namespace Ufida.T.SM.IndustryType.Interface
{
    public class IndustryTypeService : IIndustryType
    {
        private readonly List<IndustryTypeDTO> industries = new List<IndustryTypeDTO>();

        public IList<IndustryTypeDTO> GetIndustryTypeList()
        {
            lock (industries)
            {
                return industries.ToList();
            }
        }

        /// <summary>The industry of the code, or null.</summary>
        public IndustryTypeDTO GetIndustryTypeByCode(string code)
        {
            return GetIndustryTypeList().FirstOrDefault(i => string.Equals(i.Code, code, StringComparison.OrdinalIgnoreCase));
        }
    }
}
