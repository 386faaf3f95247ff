/*
 * Renders a QR code and a Code 128 barcode through DNBarcode, then decodes the PNG bytes with
 * ZXing to show that the content survives the round trip.
 */
using System.Drawing;
using System.IO;
using BrasaTec.Server;
using BrasaTec.Server.Barcode;
using Xunit;
using ZXing;

namespace BrasaTecServer.Tests
{
    public class BarcodeTests
    {
        private static string Decode(byte[] png)
        {
            // The first four bytes must be the PNG file signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
            using (var bitmap = new Bitmap(new MemoryStream(png)))
            {
                // PureBarcode tells the reader the image holds nothing but the code. The result is
                // null when nothing decodes.
                return new BarcodeReader { Options = { PureBarcode = true, TryHarder = true } }.Decode(bitmap)?.Text;
            }
        }

        [Fact]
        public void QrCodeAsPng()
        {
            var barcode = new DNBarcode();
            barcode.Setup(DNEnumBarcodeFormat.QR_CODE, "https://example.test/pay?id=42");
            Assert.True(barcode.SetErrorCorrectionLevel(2));
            // Level 2 is accepted and level 4 is rejected, so the setter reports an out-of-range
            // level through its return value.
            Assert.False(barcode.SetErrorCorrectionLevel(4));
            var png = barcode.GetBarcodeImage(200, 200);
            Assert.Equal("https://example.test/pay?id=42", Decode(png));
        }

        [Fact]
        public void Code128AsPng()
        {
            var barcode = new DNBarcode();
            barcode.Setup(DNEnumBarcodeFormat.CODE_128, "ABC-12345");
            var png = barcode.GetBarcodeImageManual(300, 80);
            using (var bitmap = new Bitmap(new MemoryStream(png)))
                Assert.Equal(80, bitmap.Height);
            Assert.Equal("ABC-12345", Decode(png));
        }
    }
}
