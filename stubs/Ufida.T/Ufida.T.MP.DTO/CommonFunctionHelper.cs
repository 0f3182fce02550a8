// Stand-in for Ufida.T.MP.DTO.CommonFunctionHelper, which no part holds: written from its callers (a row right's condition
// joined with a find's).
using System;
using System.Linq;

namespace Ufida.T.MP.DTO
{
    public class CommonFunctionHelper
    {
        public static string JoinOql(string dataRowAuth, string whereOql)
        {
            return JoinOql(new[] { dataRowAuth, whereOql });
        }

        /// <summary>The conditions given (the empty ones left out), each in brackets, joined by "and"; empty where none is.</summary>
        public static string JoinOql(string[] p0)
        {
            return string.Join(" and ", p0.Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => "(" + c + ")"));
        }
    }
}
