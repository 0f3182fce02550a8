/*
 * Registers a result type in MapperInstance for each of four web control types, Tab, TabStrip,
 * MultiPage and PageView, with one AddMap call each.
 */
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code.Results;
using Ufida.T.EAP.WebControls;

namespace Lanmeria.EAP.RWS.UIP.App_Code
{
    public class RWSSetings
    {
        public static void Init()
        {
            //注册Result
            MapperInstance.AddMap<Tab, TabResult>();
            MapperInstance.AddMap<TabStrip, TabStripResult>();
            MapperInstance.AddMap<MultiPage, MultiPageResult>();
            MapperInstance.AddMap<PageView, PageViewResult>();
        }
    }
}
