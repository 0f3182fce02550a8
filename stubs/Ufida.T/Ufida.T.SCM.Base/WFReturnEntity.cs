// Stand-in for Ufida.T.SCM.Base.WFReturnEntity<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class WFReturnEntity<T>
    {
        public dynamic Return { get; set; }
    }
}
