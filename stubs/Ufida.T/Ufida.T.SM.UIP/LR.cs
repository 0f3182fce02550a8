// Stand-in for LR, a pair of brace positions (left, right) in a message template, which no part holds: written from its
// callers (SM/MessageCenter/SMSTemplate).
namespace Ufida.T.SM.UIP
{
    public class LR
    {
        public int L { get; set; }
        public int R { get; set; }
    }
}
