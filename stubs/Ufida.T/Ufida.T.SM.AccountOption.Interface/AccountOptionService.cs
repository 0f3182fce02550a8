// Stand-in for the platform's account option service (IAccountOptionService): the product's table of options by function is
// not in this repository, so each enabled item names the option of its own name.
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SM.AccountOption.Interface
{
    public class AccountOptionService : IAccountOptionService
    {
        public IList<string> GetSetName(IList<string> enabledNames)
        {
            return (enabledNames ?? new List<string>()).Distinct().ToList();
        }

        public bool IsValidOfHPPassword(string passWord)
        {
            throw new System.NotImplementedException();
        }

        public string EncryptToHash(string password)
        {
            throw new System.NotImplementedException();
        }
    }
}
