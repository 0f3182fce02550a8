// Stand-in for Ufida.T.SCM.Base.AccInformation, which no part holds: written from its callers.

namespace Ufida.T.SCM.Base
{
    public class AccInformation
    {
    }
}
