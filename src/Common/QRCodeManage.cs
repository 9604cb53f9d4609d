/*
 * Builds QR code bitmaps with QRCoder and converts them to BMP bytes. CreateCode gets the code
 * data through Create and renders it, with a centred logo when one is found. Every intermediate
 * object is disposed, but the returned Bitmap belongs to the caller.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace Common
{
    /// <summary>
    /// 二维码图片 (QRCoder)
    /// </summary>
    public static class QRCodeManage
    {
        /// <summary>
        /// 内容 content 的二维码: 纠错级别 H, 版本 version (内容放不下时自动选), 每模块 pixelsPerModule 像素;
        /// logoPath 的图片存在时居中放上, 占 logoSizePercent%, 白边 logoBorderWidth 像素
        /// </summary>
        public static Bitmap CreateCode(string content, int version, int pixelsPerModule, string logoPath, int logoSizePercent, int logoBorderWidth)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = Create(generator, content, version))
            using (QRCode code = new QRCode(data))
            using (Bitmap logo = File.Exists(logoPath) ? new Bitmap(logoPath) : null)
            {
                return code.GetGraphic(pixelsPerModule, Color.Black, Color.White, logo, logoSizePercent, logoBorderWidth);
            }
        }

        private static QRCodeData Create(QRCodeGenerator generator, string content, int version)
        {
            try
            {
                // Asks for the caller's version at error-correction level H.
                return generator.CreateQrCode(content ?? "", QRCodeGenerator.ECCLevel.H, false, false, QRCodeGenerator.EciMode.Default, version);
            }
            catch (QRCoder.Exceptions.DataTooLongException)
            {
                // When the content does not fit the requested version, the call is repeated
                // without one, so QRCoder chooses the size itself.
                return generator.CreateQrCode(content ?? "", QRCodeGenerator.ECCLevel.H);
            }
        }

        /// <summary>
        /// 图片的 BMP 字节
        /// </summary>
        public static byte[] BitmapToByte(Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // BMP is uncompressed, so the byte count grows with the image area.
                bitmap.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
        }
    }
}
