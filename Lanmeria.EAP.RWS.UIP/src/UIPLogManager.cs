/*
 * Forwards log messages to UIPExcLogManager.AddLog. It also holds file helpers that make sure a
 * log file and its folder exist before use: getPath takes the folder part of a file name,
 * checkFile creates the missing folder and file, and CreateFile makes an empty file.
 */
using System;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.UIP.Base;
using System.IO;

    public class UIPLogManager
    {
        private static string logFileName;

        public UIPLogManager()
        {
        }

        public static void Log(string msg)
        {
            UIPExcLogManager.AddLog(msg);
        }
        private static void CreateFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                fs.Close();
            }
        }
        /// <summary>
        /// The folder is created first because opening a file in a missing folder would fail. A
        /// name with no separator skips folder creation and uses a relative path.
        /// </summary>
        private static void checkFile(string logFile)
        {
            string path = getPath(logFile);
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (!File.Exists(logFile))
            {
                CreateFile(logFile);
            }
        }
        /// <summary>
        /// Splits at the last forward slash, or failing that the last backslash. For example,
        /// "logs/app.txt" gives "logs", "C:\logs\a.txt" gives "C:\logs", and "a.txt" gives null.
        /// </summary>
        private static string getPath(string fileName)
        {

            if (fileName == null)
            {
                return null;
            }

            int pos = -1;
            if (pos == -1)
            {
                pos = fileName.LastIndexOf("/");
            }
            if (pos == -1)
            {
                pos = fileName.LastIndexOf("//");
            }
            if (pos == -1)
            {
                pos = fileName.LastIndexOf("\\");
            }
            string fd = null;
            if (pos != -1)
            {
                fd = fileName.Substring(0, pos);
            }
            return fd;
        }

    }
