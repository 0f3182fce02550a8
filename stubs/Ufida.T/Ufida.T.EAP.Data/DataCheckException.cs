// Stand-in for Ufida.T.EAP.Data.DataCheckException, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Data
{
    public class DataCheckException : System.Exception
    {
        public string Title { get; set; }
        public string DataErrorType { get; set; }
    }
}
