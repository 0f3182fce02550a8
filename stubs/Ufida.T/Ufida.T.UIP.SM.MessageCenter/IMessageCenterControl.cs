// Stand-in for Ufida.T.UIP.SM.MessageCenter.IMessageCenterControl, which no part holds: written from its callers.

namespace Ufida.T.UIP.SM.MessageCenter
{
    public interface IMessageCenterControl
    {
        /// <summary>The button that opens the rule's send time settings.</summary>
        global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton SendTimeControl { get; }

        /// <summary>The container in which the page shows the grid of the rule's other receivers.</summary>
        global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl GridContainer { get; }
    }
}
