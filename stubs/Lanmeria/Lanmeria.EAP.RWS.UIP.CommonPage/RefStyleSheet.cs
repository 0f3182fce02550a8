// Stand-in for Lanmeria.EAP.RWS.UIP.CommonPage.RefStyleSheet, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.UIP.CommonPage
{
    public class RefStyleSheet
    {
        public string ID { get; set; }
    }
}
