// Stand-in for what Virbox reads from a hardware key: the product's authorization that the key holds.
namespace Virbox
{
    public class ProductAuth
    {
        public bool HasDog { get; set; }

        public int RC { get; set; }

        public string Rights { get; set; } = "";

        public string SenseId { get; set; } = "";

        public string Barcode { get; set; } = "";

        public string Agent { get; set; } = "";

        public string Customer { get; set; } = "";
    }
}
