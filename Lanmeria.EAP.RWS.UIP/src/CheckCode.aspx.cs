/*
 * Builds a five-character random code from digits and uppercase letters and keeps it in the
 * session under "CheckCode". It can also render a code as a small GIF and write it as the whole
 * HTTP response. The image carries random lines, dots and a red border over white. The session key
 * is the only state the methods share, and it persists beyond each call.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using AjaxPro;
using System.Drawing;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using System.Web.UI;

namespace Lanmeria.EAP.RWS.UIP
{
    public class CheckCode : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Resolves the runtime service from the service factory and is true only when its
        /// deployment type is Cloud.
        /// </summary>
        protected bool isPublicCloud()
        {
            bool ret = false;
            if ((Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.Interface.ISystemRunTime).GetDeploymentType() == TPDeployment.DeploymentType.Cloud)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Each of the five characters comes from four cryptographically random bytes. Even values
        /// pick a digit and odd values pick a letter.
        /// </summary>
        private string GenerateCheckCode()
        {
            int number;
            char code;
            string checkCode = String.Empty;
            byte[] randomBytes = new byte[4];
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                for (int i = 0; i < 5; i++)
                {
                    random.GetBytes(randomBytes);
                    // Masking with int.MaxValue clears the sign bit, so the remainders below stay
                    // in 0 to 9 and 0 to 25. For example, 24 is even and gives '0'+4, which is
                    // '4'. 37 is odd and gives 'A'+11, which is 'L'.
                    number = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
                    if (number % 2 == 0)
                        code = (char)('0' + (char)(number % 10));
                    else
                        code = (char)('A' + (char)(number % 26));
                    checkCode += code.ToString();
                }
            }
            // The session copy holds the code beyond this request, separate from the returned
            // string.
            TPContext.Current.Session["CheckCode"] = checkCode;

            return checkCode ;
        }
        /// <summary>
        /// A null or whitespace code produces no response body. The width is 12.5 pixels per
        /// character, rounded up, so five characters give a 63 by 22 bitmap.
        /// </summary>
        private void CreateCheckCodeImage(string checkCode)
        {
            if (checkCode == null || checkCode.Trim() == String.Empty)
                return;
            System.Drawing.Bitmap image = new System.Drawing.Bitmap((int)Math.Ceiling((checkCode.Length * 12.5)), 22);
            Graphics g = Graphics.FromImage(image);
            try
            {

                //生成随机生成器
                Random random = new Random();

                //清空图片背景色
                g.Clear(Color.White);

                //画图片的干扰线
                for (int i = 0; i < 25; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);

                    g.DrawLine(new Pen(Color.GreenYellow), x1, y1, x2, y2);
                }

                Font font = new System.Drawing.Font("Verdana", 12, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
                System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height), Color.Blue, Color.DarkRed, 1.2f, true);
                g.DrawString(checkCode, font, brush, 2, 2);

                //画图片的前景干扰点
                for (int i = 0; i < 80; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);

                    // Random.Next returns a non-negative int, which FromArgb unpacks as alpha,
                    // red, green and blue bytes.
                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }

                //画图片的边框线
                g.DrawRectangle(new Pen(Color.Red), 0, 0, image.Width - 1, image.Height - 1);

                //保存图片数据
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);

                //输出图片流
                Response.ClearContent();
                Response.ContentType = "image/Gif";
                Response.BinaryWrite(stream.ToArray());
            }
            finally
            {
                // Both are released even if drawing or writing throws.
                g.Dispose();
                image.Dispose();
            }
        }

        protected void CreateQRCode(object sender, EventArgs e)
        {

        }

    }
}
