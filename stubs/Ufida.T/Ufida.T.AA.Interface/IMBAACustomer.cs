// Stand-in for Ufida.T.AA.Interface.IMBAACustomer, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IMBAACustomer
    {
        dynamic GetCustomerInfoByID(object p0);
    }
}
