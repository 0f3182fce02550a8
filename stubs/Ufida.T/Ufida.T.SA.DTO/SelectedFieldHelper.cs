// Stand-in for Ufida.T.SA.DTO.SelectedFieldHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SelectedFieldHelper
    {
        public static dynamic SA { get; set; }
    }
}
