// Stand-in for Ufida.T.EAP.Rest.RestSerializerFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Rest
{
    public class RestSerializerFactory
    {
        public static dynamic GetDefaultRestSerializer()
        {
            throw new NotImplementedException();
        }
    }
}
