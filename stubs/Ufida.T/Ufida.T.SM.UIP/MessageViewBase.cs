// Stand-in for Ufida.T.SM.UIP.MessageViewBase, the message-view engine's view logic behind the message rule card
// (SM/MessageCenter/MessageEditView): the engine is not rebuilt, so the view binds nothing to the card and saves nothing.
using System;

namespace Ufida.T.SM.UIP
{
    public class MessageViewBase
    {
        /// <summary>Binds the message rule of the request to the page's controls: the engine's work, not done here.</summary>
        public virtual void Run(Ufida.T.BAP.Web.MVC.RequestContext requestContext)
        {
        }

        /// <summary>Saves the card's message rule: the engine's work, not done here.</summary>
        public virtual void btnOK_Click(object sender, EventArgs e)
        {
        }
    }
}
