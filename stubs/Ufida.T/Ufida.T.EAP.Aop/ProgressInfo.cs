// Stand-in for the platform's progress of a long work (what ProgressHelper hands out): its steps done of its steps, the
// message of its step, the error that stopped it, and the thread that runs it.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ProgressInfo
    {
        public ProgressInfo(string name)
        {
            Message = name;
        }

        public int Value { get; set; }
        public int Max { get; set; } = 1;
        public string Message { get; set; }
        public Exception ErrorInfo { get; set; }
        public object WorkThread { get; set; }
        public bool IsCancelled { get; private set; }

        /// <summary>Marks every step done.</summary>
        public void Finish()
        {
            Value = Max;
        }

        /// <summary>Asks the work to stop.</summary>
        public void Cancel()
        {
            IsCancelled = true;
        }
    }
}
