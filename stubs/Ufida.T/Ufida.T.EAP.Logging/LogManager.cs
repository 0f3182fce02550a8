// Stand-in for Ufida.T.EAP.Logging.LogManager: its loggers write each line, with its level and logger's name, to standard error (the host's log).
using System;

namespace Ufida.T.EAP.Logging
{
    public static class LogManager
    {
        public static ILog GetLogger(string name)
        {
            return new TextLog(name);
        }

        /// <summary>A logger of the name, for the log file of the first name.</summary>
        public static ILog GetLogger(string file, string name)
        {
            return new TextLog(file + " " + name);
        }

        private class TextLog : ILog
        {
            private readonly string name;

            public TextLog(string name)
            {
                this.name = name;
            }

            public void Info(object message)
            {
                Write("INFO", message);
            }

            public void Warn(object message)
            {
                Write("WARN", message);
            }

            public void Warn(object message, Exception exception)
            {
                Write("WARN", message + Environment.NewLine + exception);
            }

            public void Error(object message)
            {
                Write("ERROR", message);
            }

            public void Error(object message, Exception exception)
            {
                Write("ERROR", message + Environment.NewLine + exception);
            }

            private void Write(string level, object message)
            {
                Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2}: {3}", DateTime.Now, level, name, message);
            }
        }
    }
}
