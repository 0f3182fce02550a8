/*
 * Derives a staticize page whose Extend override is empty, so it adds nothing to the base class's
 * behaviour.
 */
using System.Web.UI;
using Ufida.T.BAP.Web.PageStaticize;
using Ufida.T.BAP.Web.Base;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.PRA
{
    public class PageStaticizeFor3PraOptionPage : StaticizePage
    {

        protected override void Extend()
        {
            
        }
    }
}
