// Stand-in for Gma.QrCodeNet.Encoding.QrCode: an encoded QR code, its modules (true: dark) without a quiet zone.
namespace Gma.QrCodeNet.Encoding
{
    public class QrCode
    {
        public bool[,] Matrix { get; set; }
    }
}
