// Stand-in for Ufida.T.UIP.SM.MessageCenter.CardHelper, the message rule cards' AjaxPro helper, which no part holds: the
// pages register it for their script; none of its methods is called from the files here.
namespace Ufida.T.UIP.SM.MessageCenter
{
    public class CardHelper
    {
    }
}
