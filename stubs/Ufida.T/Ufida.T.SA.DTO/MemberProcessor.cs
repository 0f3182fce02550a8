// Stand-in for Ufida.T.SA.DTO.MemberProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MemberProcessor
    {
        public void Execute(object totalDto)
        {
            throw new NotImplementedException();
        }
    }
}
