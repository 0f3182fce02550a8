// Stand-in for Ufida.T.EAP.Domains.EnumItem: one item of an enumeration that a combo box offers.
namespace Ufida.T.EAP.Domains
{
    public class EnumItem
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public bool CustomUse { get; set; }
        public string EnumId { get; set; }

        public int IsDelete { get; set; }

        public string DefaultValue { get; set; }

        public int IsExtend { get; set; }
        public int Position { get; set; }
    }
}
