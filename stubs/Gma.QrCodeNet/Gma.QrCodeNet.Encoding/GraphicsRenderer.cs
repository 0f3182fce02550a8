// Stand-in for Gma.QrCodeNet's GraphicsRenderer: draws a QR code's modules, black on white, as an image.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding
{
    public class GraphicsRenderer
    {
        private readonly FixedModuleSize size;

        public GraphicsRenderer(FixedModuleSize size)
        {
            this.size = size;
        }

        public void WriteToStream(bool[,] matrix, ImageFormat format, Stream stream)
        {
            int modules = matrix.GetLength(0);
            int quiet = (int)size.QuietZoneModules;
            int pixels = (modules + 2 * quiet) * size.ModuleSize;
            using (var bitmap = new Bitmap(pixels, pixels))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                for (int x = 0; x < modules; x++)
                {
                    for (int y = 0; y < modules; y++)
                    {
                        if (matrix[x, y])
                        {
                            graphics.FillRectangle(Brushes.Black, (x + quiet) * size.ModuleSize, (y + quiet) * size.ModuleSize, size.ModuleSize, size.ModuleSize);
                        }
                    }
                }
                bitmap.Save(stream, format);
            }
        }
    }
}
