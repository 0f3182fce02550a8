// Stand-in for Ufida.T.MP.DTO.WritelogProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class WritelogProcessor
    {
        public static void Execute(string p0, object p1)
        {
            throw new NotImplementedException();
        }
    }
}
