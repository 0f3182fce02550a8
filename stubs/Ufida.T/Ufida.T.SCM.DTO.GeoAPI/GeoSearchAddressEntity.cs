// Stand-in for Ufida.T.SCM.DTO.GeoAPI.GeoSearchAddressEntity, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.DTO.GeoAPI
{
    public class GeoSearchAddressEntity
    {
        public string info { get; set; }
        public int count { get; set; }
        public List<dynamic> geocodes { get; set; }
    }
}
