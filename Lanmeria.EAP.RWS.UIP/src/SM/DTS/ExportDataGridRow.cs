/*
 * Plain data holder with four independent settable string properties, each null until assigned.
 */
namespace Lanmeria.EAP.RWS.UIP.SM.DTS
{
    public class ExportDataGridRow
    {
        public string TbHidSqlValue { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string DisposalType { get; set; }
    }
}
