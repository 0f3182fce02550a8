// Stand-in for Ufida.T.SM.UIP.PrintSetting.PrintSettingController: the base of the print setting pages, an RWS page with
// the grid that they set (CurGrid).
namespace Ufida.T.SM.UIP.PrintSetting
{
    public class PrintSettingController : Ufida.T.BAP.Web.Base.TongPage
    {
        public virtual Ufida.T.EAP.WebControls.Grid.TongGrid CurGrid { get; set; }
    }
}
