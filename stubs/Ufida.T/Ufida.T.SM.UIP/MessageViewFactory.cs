// Stand-in for Ufida.T.SM.UIP.MessageViewFactory, the message-view engine's factory that picks the view logic of a menu
// code: the engine is not rebuilt, so every menu code gets the plain view.
namespace Ufida.T.SM.UIP
{
    public static class MessageViewFactory
    {
        public static MessageViewBase CreateInstance(string menuCode)
        {
            return new MessageViewBase();
        }
    }
}
