/*
 * Describes the TIFF codec through WPF's BitmapCodecInfo API: the "tif" extension, its MIME types,
 * version 1.0, support for multiple frames and lossless data, and no animation. Every property
 * returns a fixed value, so any instance gives the same answers.
 */
using System;
using System.Windows.Media.Imaging;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class TiffCodecInfo : BitmapCodecInfo
    {
        public override string Author
        {
            get { return "Copyright (c) Jan Example, author@mail.example"; }
        }

        public override string FileExtensions
        {
            get { return "tif"; }
        }

        public override Version Version
        {
            get { return new System.Version(1, 0); }
        }

        public override string FriendlyName
        {
            get { return "Tagged Image File Format (TIFF) with various color scheme and compression methods"; }
        }

        public override bool SupportsAnimation
        {
            get { return false; }
        }

        public override bool SupportsMultipleFrames
        {
            get { return true; }
        }

        public override bool SupportsLossless
        {
            get { return true; }
        }

        public override string MimeTypes
        {
            get { return "image/tiff,image/tif"; }
        }
    }
}
