// Stand-in for Ufida.T.EAP.Print.DTO.PrintDirDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.DTO
{
    public class PrintDirDTO
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public dynamic ID { get; set; }
    }
}
