// Stand-in for Ufida.T.MP.DTO.DatabaseException, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class DatabaseException : System.Exception
    {
        public string SqlString { get; set; }
    }
}
