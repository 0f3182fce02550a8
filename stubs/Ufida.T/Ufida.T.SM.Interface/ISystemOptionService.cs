// Stand-in for Ufida.T.SM.Interface.ISystemOptionService: the system options.
using System.Collections.Generic;

namespace Ufida.T.SM.Interface
{
    public interface ISystemOptionService
    {
        string GetValue(string name);

        IDictionary<string, string> GetValues(List<string> names);

        void Update(string name, string value);
    }
}
