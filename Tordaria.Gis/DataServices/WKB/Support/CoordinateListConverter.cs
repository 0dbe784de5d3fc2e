/*
 * Reads WKB coordinate arrays from a BinaryReader into CoordinateList objects, where each
 * coordinate is (int)dim doubles of 8 bytes. The count-prefixed overload reads the Int32 count and
 * passes it to the counted overload. That overload checks the count against the bytes left in the
 * stream. It then either byte-swaps the doubles into a fresh array or hands the list the stream's
 * own buffer and position and moves the position past the data.
 */
using System.IO;
using Tordaria.Gis.Geometry.Support;
namespace Tordaria.Gis.DataServices.WKB.Support
{
    internal static class CoordinateListConverter
    {


        internal static CoordinateList ToCoordinateList(BinaryReader mBReader, Dimension dim, ByteOrder dataEndian)
        {
            int numOfCoords=0;

            numOfCoords = EndianConverter.ToInt32(mBReader.ReadInt32(), dataEndian);
            return ToCoordinateList(mBReader, numOfCoords, dim, dataEndian);
        }
        internal static CoordinateList ToCoordinateList(
            BinaryReader mBReader, 
            int numOfCoords, 
            Dimension dim, 
            ByteOrder dataEndian)
        {
            CoordinateList coordlist;

            // The product is computed as long so it cannot overflow int. For example, 3
            // coordinates with (int)dim of 3 need 72 bytes after Position. Nothing is read when
            // this throws.
            if (numOfCoords < 0 ||
                (long)numOfCoords * (int)dim * 8 > mBReader.BaseStream.Length - mBReader.BaseStream.Position)
                throw new InvalidDataException("coordinate count exceeds available data");

            if (EndianConverter.NeedEndianConversion(dataEndian))
            {
                byte[] bytes = _convertCoordArrayEndian(mBReader, numOfCoords, dim, dataEndian);
                coordlist = new CoordinateList(bytes, 0, numOfCoords, dim);
            }
            else
            {
                coordlist = new CoordinateList(((WKBMemoryStream)mBReader.BaseStream).GetBuffer(), 
                                                (int)mBReader.BaseStream.Position, 
                                                numOfCoords, 
                                                dim);

                // The reader was not used to consume the coordinates, so the stream is advanced by
                // hand and later reads start after them.
                mBReader.BaseStream.Position += (numOfCoords * (int)coordlist.dimension * 8);
            }

 
            return coordlist;
        }

        private static byte[] _convertCoordArrayEndian(BinaryReader mBReader, int numOfCoords, Dimension dim, ByteOrder dataEndian)
        {
            MemoryStream mst = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(mst);
            for (var i = 0; i < numOfCoords; ++i)
                for (var j = 0; j < (int)dim; ++j)
                    bw.Write(EndianConverter.ToDouble(mBReader.ReadDouble(), dataEndian));

            return mst.ToArray();
        }

    }
}
