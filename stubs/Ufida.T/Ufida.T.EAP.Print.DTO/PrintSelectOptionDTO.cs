// Stand-in for the print service's select-type print option (what GetSelectPintOption lists), which no part holds: written
// from its callers.
namespace Ufida.T.EAP.Print.DTO
{
    public class PrintSelectOptionDTO
    {
        /// <summary>The voucher web control that the option belongs to.</summary>
        public int IdEap_VoucherWebControls { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        /// <summary>The choices, as a JSON list of SelectOption (Name, Title).</summary>
        public string Values { get; set; }
    }
}
