// Stand-in for Ufida.T.EAP.DataStruct.Account.DefaultBackUpPathInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Account
{
    public class DefaultBackUpPathInfo
    {
        public string BackUpPath { get; set; }
    }
}
