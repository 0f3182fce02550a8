/*
 * Provides two logging entry points whose bodies are empty, so calling them writes nothing.
 */
using System.Threading;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    public class Log
    {
        private static System.Threading.Mutex mut = new System.Threading.Mutex();
        public static void WriteLog(string strlog)
        {
        }
        public static void WriteLogtest(string strlog)
        {
        }
    }
}
