// Stand-in for Ufida.T.EAP.OSS.OSSPubBucketHelper.ArrayExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.OSS.OSSPubBucketHelper
{
    public static class ArrayExtensions
    {
        public static void ForEach(this Ufida.T.ST.DTO.RDRecordDetailDTO[] source, System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }
    }
}
