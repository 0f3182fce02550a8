// Stand-in for Ufida.T.SM.AccountOption.Interface.IAccountOptionService: which account options the enabled functions let the user set.
using System.Collections.Generic;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IAccountOptionService
    {
        IList<string> GetSetName(IList<string> enabledNames);

        bool IsValidOfHPPassword(string passWord);

        string EncryptToHash(string password);
    }
}
