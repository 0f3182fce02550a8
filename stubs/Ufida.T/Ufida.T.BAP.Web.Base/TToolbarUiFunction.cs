// Stand-in for Ufida.T.BAP.Web.Base.TToolbarUiFunction, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Base
{
    public class TToolbarUiFunction : IUiFunction
    {
        public void LoadFunction(string p0, int p1)
        {
            throw new NotImplementedException();
        }

        public string GetScript()
        {
            throw new NotImplementedException();
        }
    }
}
