/*
 * Holds the fields that CitBitmap.readHeader2 reads right after the first header block, in their
 * declared order from Gain through LenOfDataPackets.
 */
using System;

namespace Tordaria.Gis.Imaging.Cit
{
    public class Header2
    {
        public Byte Gain;
        public Byte OffsetThreshold;
        public Byte ViewScreen1;
        public Byte ViewScreen2;
        public Byte ViewNumber;
        public Byte Reserved1;
        public UInt16 Reserved2;
        public Double AspectRatio;
        public UInt32 NextImageOffset;
        public UInt16 ColorTableType;
        public UInt16 Reserved3;
        public UInt32 ColorTableEntries;
        public UInt32 StartOfAppPacket;
        public UInt32 LenOfDataPackets;
        public UInt16[] Reserved;
        public UInt16[] ApplicationData;

    }
}
