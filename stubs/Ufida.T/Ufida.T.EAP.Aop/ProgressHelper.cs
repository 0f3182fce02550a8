// Stand-in for Ufida.T.EAP.Aop.ProgressHelper, which no part holds: the progresses of the users' long works, by user and name.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ProgressHelper
    {
        private static readonly System.Collections.Generic.Dictionary<string, ProgressInfo> progresses =
            new System.Collections.Generic.Dictionary<string, ProgressInfo>();

        /// <summary>A new progress of the user's work of the name, which replaces any earlier one.</summary>
        public static dynamic Create(string userID, string templateName, string message)
        {
            var progress = new ProgressInfo(message);
            lock (progresses)
            {
                progresses[userID + "|" + templateName] = progress;
            }
            return progress;
        }

        /// <summary>The progress of the user's work of the name, or null where none runs.</summary>
        public static dynamic Get(string userID, string templateName)
        {
            lock (progresses)
            {
                ProgressInfo progress;
                return progresses.TryGetValue(userID + "|" + templateName, out progress) ? progress : null;
            }
        }

        public static void RemoveAtOnce(string userID, string templateName)
        {
            lock (progresses)
            {
                progresses.Remove(userID + "|" + templateName);
            }
        }
    }
}
