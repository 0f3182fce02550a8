/*
 * Serializable list entry holding display text, value, and enabled and selected flags.
 */
using System;
namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
    [Serializable]
    public class VListItem
    {	// Fields

        public string Text; 
        public string Value; 
        public bool Enabled; 
        public bool Selected; 

    }
}
