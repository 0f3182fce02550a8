// Stand-in for Ufida.T.ST.Interface.INewUserDefineFieldsService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface INewUserDefineFieldsService
    {
        List<string> GetUserDefineFieldsList(string p0, string p1, object @public);
    }
}
