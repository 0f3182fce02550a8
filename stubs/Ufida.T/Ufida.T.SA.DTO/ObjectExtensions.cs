// Stand-in for Ufida.T.SA.DTO.ObjectExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public static class ObjectExtensions
    {
        public static string ToStr(this object source)
        {
            throw new NotImplementedException();
        }

        public static decimal GetValueOrDefault(this decimal source)
        {
            throw new NotImplementedException();
        }

        public static string ToStr(this object source, object p0)
        {
            throw new NotImplementedException();
        }

        public static decimal GetValueOrDefault(this decimal source, decimal zero)
        {
            throw new NotImplementedException();
        }
    }
}
