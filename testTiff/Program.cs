/*
 * Opens a TIFF with a block-based decoder, copies a 5×10 region of its fifth frame into an 8-bit
 * indexed GDI+ bitmap, and saves it as PNG twice, the second time after changing two palette
 * entries.
 */
using Tordaria.Gis.Imaging.Tiff;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;

namespace testTiff
{
    class Program
    {
        static void Main(string[] args)
        {
            string d1 = @"";
            string d2 = @"C:\temp\GRDS_LCR\mapy\";
            string dir = d2 + d1;

            string f1 = "I300.tif";

            string path = dir + f1;
            var decoder = new Tordaria.Gis.Imaging.Tiff.Decoder(path
               , BitmapCreateOptions.None
               , BitmapCacheOption.Default);
            var format = decoder.Frames[4].Format;
            var palette = decoder.Frames[4].Palette;
            BlockBitmapSource bbs = (BlockBitmapSource)decoder.Frames[4];

            // Int32Rect takes x, y, width, height, so this covers columns 0–4 and rows 6–15.
            Int32Rect rect = new Int32Rect(0, 6, 5, 10);
            Bitmap bitmap = new Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, rect.Width, rect.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);

            // GDI+ pads each row to a multiple of 4 bytes, so 5 pixels at 8 bpp give stride 8 and
            // a buffer of 80 bytes.
            int byteCount = bitmapData.Stride * bitmapData.Height;
            bbs.CopyPixels(rect, bitmapData.Scan0, byteCount, bitmapData.Stride);
            bitmap.UnlockBits(bitmapData);
            bitmap.Save(@"c:\temp\testcopypixels.png", System.Drawing.Imaging.ImageFormat.Png);
            // The Palette getter returns a copy, so edits take effect only once it is assigned
            // back.
            var pal = bitmap.Palette;

            // Alpha 0 makes index 0 fully transparent.
            pal.Entries[0] = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            pal.Entries[255] = System.Drawing.Color.FromArgb(255, 180, 180, 180);
            bitmap.Palette = pal;

            // Overwrites the first PNG with the updated palette.
            bitmap.Save(@"c:\temp\testcopypixels.png", System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
