// Stand-in for Ufida.T.SA.BE.Authorization.AuthHelper<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.BE.Authorization
{
    public class AuthHelper<T>
    {
        public string GetVoucherAuth()
        {
            throw new NotImplementedException();
        }
    }
}
