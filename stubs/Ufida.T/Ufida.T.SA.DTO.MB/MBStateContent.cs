// Stand-in for Ufida.T.SA.DTO.MB.MBStateContent, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.MB
{
    public class MBStateContent
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
    }
}
