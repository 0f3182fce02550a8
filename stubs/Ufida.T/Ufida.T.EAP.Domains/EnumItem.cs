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

        /// <summary>Also equal to a value of the enumeration of its EnumId whose position, as two digits, is its Code
        /// (the callers compare an item with an enum value).</summary>
        public override bool Equals(object obj)
        {
            System.Enum value = obj as System.Enum;
            if (value == null)
                return base.Equals(obj);
            return EnumId == value.GetType().Name && Code == System.Convert.ToInt32(value).ToString("00");
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
