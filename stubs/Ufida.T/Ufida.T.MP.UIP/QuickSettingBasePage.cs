// Stand-in for Ufida.T.MP.UIP.QuickSettingBasePage, the manufacturing module's quick-setting dialog page (a voucher
// area, a tip, OK and Cancel), which no part holds: a TongPage whose controls the page deriving from it makes in
// Page_PreLoad.
namespace Ufida.T.MP.UIP
{
    public class QuickSettingBasePage : Ufida.T.BAP.Web.Base.TongPage
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl voucherContainer { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblTipTitle { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancle { get; set; }
    }
}
