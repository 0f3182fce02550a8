// Stand-in for Gma.QrCodeNet.Encoding.QrEncoder: encodes a text as a QR code; the QRCoder package does the encoding.
using System;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public class QrEncoder
    {
        // QRCoder's module matrix holds a quiet zone of this many modules on each side.
        private const int QRCoderQuietZone = 4;
        private readonly ErrorCorrectionLevel level;

        public QrEncoder(ErrorCorrectionLevel ecLevel)
        {
            level = ecLevel;
        }

        public bool TryEncode(string content, out QrCode qrCode)
        {
            qrCode = null;
            if (content == null)
            {
                return false;
            }
            QRCodeData data;
            try
            {
                using (var generator = new QRCodeGenerator())
                {
                    data = generator.CreateQrCode(content, (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), level.ToString()));
                }
            }
            catch (Exception)
            {
                // The text does not fit in the largest QR code.
                return false;
            }
            int size = data.ModuleMatrix.Count - 2 * QRCoderQuietZone;
            var matrix = new bool[size, size];
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    matrix[x, y] = data.ModuleMatrix[y + QRCoderQuietZone][x + QRCoderQuietZone];
                }
            }
            qrCode = new QrCode { Matrix = matrix };
            return true;
        }
    }
}
