// Stand-in for Gma.QrCodeNet.Encoding.ErrorCorrectionLevel: how much of a QR code may be lost and still be read.
namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }
}
