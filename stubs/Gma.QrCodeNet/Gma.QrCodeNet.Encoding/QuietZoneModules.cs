// Stand-in for Gma.QrCodeNet.Encoding.QuietZoneModules: the width, in modules, of the blank border around a QR code.
namespace Gma.QrCodeNet.Encoding
{
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }
}
