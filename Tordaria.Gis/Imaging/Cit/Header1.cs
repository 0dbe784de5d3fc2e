/*
 * Holds the first header block that CitBitmap.readHeader1 parses, filled in declaration order.
 * Several fields are wider than the values read into them, and HeaderType is assigned rather than
 * read from the stream.
 */
using System;
namespace Tordaria.Gis.Imaging.Cit
{
    public class Header1
    {
        public UInt16 HeaderType;
        public UInt32 WordsToFollow;
        public DataCodeType DataTypeCode;
        public UInt32 ApplicationType;
        public Double XViewOrigin;
        public Double YViewOrigin;
        public Double ZViewOrigin;
        public Double XViewExtent;
        public Double YViewExtent;
        public Double ZViewExtent;
        public Double[] TransformationMatrix;
        public UInt32 PixelsPerLine;
        public UInt32 NumberOfLines;
        public Int32 DeviceResolution;
        public Byte ScanlineOrientation;
        public ScannableFlagType ScannableFlag;
        public Double RotationAngle;
        public Double SkewAngle;
        public UInt32 DataTypeModifier;
        public char[] DesignFileName;
        public char[] DataBaseFileName;
        public char[] ParentGridFileName;
        public char[] FileDescription;
        public char[] Reserved;
        public Byte GridFileVersion;
    }
}
