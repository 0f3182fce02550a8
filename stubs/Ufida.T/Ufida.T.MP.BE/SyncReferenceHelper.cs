// Stand-in for Ufida.T.MP.BE.SyncReferenceHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.BE
{
    public class SyncReferenceHelper
    {
        public static void SyncReferenceProperty(object dto, object p1)
        {
            // The archives that a voucher refers to are not kept apart here: its references travel whole with it.
        }

        public static void SyncReferenceProperty(object dto)
        {
            SyncReferenceProperty(dto, null);
        }

        public static IList<string> GetIdSqlList(List<object> listIds, int p1)
        {
            throw new NotImplementedException();
        }

        public static void DetailProperty<T>(List<dynamic> praComputeVouchers)
        {
            throw new NotImplementedException();
        }
    }
}
