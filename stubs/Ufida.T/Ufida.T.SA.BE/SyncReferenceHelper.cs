// Stand-in for Ufida.T.SA.BE.SyncReferenceHelper, which no part holds: fills a DTO's reference properties from their ids.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.BE
{
    public class SyncReferenceHelper
    {
        /// <summary>Hands the DTOs and their reference properties (type name, property name) to the sync reference.</summary>
        public static void SyncReferenceProperty(IList<Ufida.T.EAP.Domains.DTO> dtos, Dictionary<string, string> properties, Ufida.T.SA.DTO.AbstractSyncReference syncReference)
        {
            syncReference.SyncReferenceProperty(dtos, properties);
        }
    }
}
