// Stand-in for Ufida.T.Process.Base.SetSuggestDtoUserDefineProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base
{
    public class SetSuggestDtoUserDefineProcessor
    {
        public void Execute(Request request)
        {
            throw new NotImplementedException();
        }
    }
}
