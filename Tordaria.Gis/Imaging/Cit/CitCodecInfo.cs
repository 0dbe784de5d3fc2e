/*
 * Describes the CIT codec to WPF: the cit file extension, version 1.0, a friendly name that
 * mentions CCITT group 4 compression, and lossless single-frame images without animation. Every
 * property returns a constant.
 */
using System;
using System.Windows.Media.Imaging;
using System.IO;

namespace Tordaria.Gis.Imaging.Cit
{
    /// <summary>
    /// Class for codec information retrieval and containing basic 
    /// information about the codec.
    /// </summary>
    public class CitCodecInfo : BitmapCodecInfo
    {
        public override string Author { get { return @"Copyright (c) John Doe, john.doe@example.com"; } }
        public override string FileExtensions { get { return "cit"; } }
        public override Version Version { get { return new Version(1, 0); } }
        public override string FriendlyName { get { return "Cit Image File Format (CIT) with Class B-CCITT group 4 fax compression"; } }
        public override bool SupportsAnimation { get { return false; } }
        public override bool SupportsMultipleFrames { get { return false; } }
        public override bool SupportsLossless { get { return true; } }
    }
}
