// Stand-in for Ufida.T.SA.BE.Authorization.AuthHelper<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.BE.Authorization
{
    public class AuthHelper<T>
    {
        /// <summary>The condition of the user's row rights on the vouchers: none are set up here, so every row (1=1).</summary>
        public string GetVoucherAuth()
        {
            return "1=1";
        }
    }
}
