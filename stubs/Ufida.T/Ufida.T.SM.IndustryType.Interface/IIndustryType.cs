// Stand-in for Ufida.T.SM.IndustryType.Interface.IIndustryType: the industries (trade kinds) that an account set may take.
using System.Collections.Generic;
using Ufida.T.SM.IndustryType.DTO;

namespace Ufida.T.SM.IndustryType.Interface
{
    public interface IIndustryType
    {
        IList<IndustryTypeDTO> GetIndustryTypeList();

        IndustryTypeDTO GetIndustryTypeByCode(string code);
    }
}
