// Stand-in for Lanmeria.EAP.AopBase.ServiceFactory, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.AopBase
{
    public class ServiceFactory
    {
        public static object getService()
        {
            throw new NotImplementedException();
        }
    }
}
