// Stand-in for the B2B mall's partner price upload (the mall is an outside cloud server, not rebuilt): a manual
// upload runs to its end at once; its progress is 0 before the first.
using System;
using Ufida.T.B2BMall.Interface;

namespace Ufida.T.B2BMall.Service
{
    public class B2BPartnerPriceService : IB2BPartnerPrice
    {
        private Tuple<int, string> progress = Tuple.Create(0, string.Empty);

        public Tuple<int, string> GetManualSyncProgress()
        {
            return progress;
        }

        public void ManualSync()
        {
            progress = Tuple.Create(100, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
