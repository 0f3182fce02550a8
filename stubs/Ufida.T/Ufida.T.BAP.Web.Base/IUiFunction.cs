// Stand-in for Ufida.T.BAP.Web.Base.IUiFunction, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Base
{
    public interface IUiFunction
    {
        void LoadFunction(string p0, int p1);

        string GetScript();
    }
}
