// Stand-in for Ufida.T.SA.DTO.MiniProgramAdapter, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MiniProgramAdapter
    {
        public global::Lanmeria.T.MiniProgram.Model.MiniProgramViewModelDataResponse GetData(SADTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
