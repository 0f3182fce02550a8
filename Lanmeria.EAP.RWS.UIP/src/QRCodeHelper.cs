/*
 * Renders text as a QR code in PNG format, either to a caller's stream or to a new file. The
 * encoder uses error-correction level M, a two-module quiet zone and 2-pixel modules. A false
 * result means encoding failed; in the file case, the file has already been created and is left
 * empty.
 */
using System.Web;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;

namespace Lanmeria.EAP.RWS.UIP
{
    public class QRCodeHelper
    {
        public static bool CreateQRCodeFile(string strContent, string strFilePath)
        {
            // File.Create overwrites any existing file at this path before encoding is tried.
            System.IO.FileStream fs = System.IO.File.Create(strFilePath);
            bool ret = QRCodeHelper.GetQRCode(strContent, fs);
            fs.Close();
            return ret;
        }
        /// <summary> 
        /// 获取QRCode信息 
        /// </summary> 
        /// <param name="strContent">要生成的二维码的内容</param> 
        /// <returns></returns> 
        public static bool GetQRCode(string strContent, System.IO.Stream ms)
        {
            ErrorCorrectionLevel ecLevel =  ErrorCorrectionLevel.M;

            string content = strContent;
            QuietZoneModules quietZoneModules = QuietZoneModules.Two;
            int moduleSize = 2;
            QrCode qrCode;

            var encoder = new QrEncoder(ecLevel);
            // TryEncode reports failure through its return value instead of throwing, and then
            // nothing is written to the stream.
            if (encoder.TryEncode(content, out qrCode))
            {
                // With a fixed module size, the image size follows from the code's matrix size, so
                // longer content gives a larger picture.
                var render = new GraphicsRenderer(new FixedModuleSize(moduleSize, quietZoneModules));
                render.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, ms);
            }
            else
                return false;
            return true;
        }
    }
}
