// Stand-in for Ufida.T.EAP.Mutex.Interface.IMutex: the locks that keep two users out of one function at once.
using System.Collections.Generic;

namespace Ufida.T.EAP.Mutex.Interface
{
    public interface IMutex
    {
        List<string> GetFunctionCodes(string menuCode);

        void ClearApplyAsFunctions(string requestUrl, List<string> functionCodes);
    }
}
