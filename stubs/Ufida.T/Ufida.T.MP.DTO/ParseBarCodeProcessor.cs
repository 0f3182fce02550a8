// Stand-in for Ufida.T.MP.DTO.ParseBarCodeProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ParseBarCodeProcessor
    {
        public dynamic Execute(Ufida.T.Process.Base.Request request)
        {
            throw new NotImplementedException();
        }
    }
}
