// Stand-in for Ufida.T.SA.DTO.SCMLog, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMLog
    {
        /// <summary>Writes the step (where it ran, whether it is enabled, what it says) to the trace.</summary>
        public static void WriteLog(string p0, bool p1, string p2)
        {
            if (p1)
            {
                System.Diagnostics.Trace.WriteLine(p0 + ": " + p2);
            }
        }
    }
}
