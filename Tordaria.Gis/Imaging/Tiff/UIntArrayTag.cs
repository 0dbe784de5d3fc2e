/*
 * Reads one IFD entry of SHORT or LONG values into a list of unsigned 32-bit integers. Entries
 * whose count is below one, or whose type is any other, throw InvalidFileStructureException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// Strip or tile offsets and byte counts: SHORT or LONG values, inside the entry or at its
    /// offset.
    /// </summary>
    public class UIntArrayTag : TagBase
    {
        protected List<UInt32> _tagData;

        internal UIntArrayTag(TiffReader tiffReader)
        {
            this._tagData = new List<UInt32>();
            this._tagNumber = tiffReader.ReadUInt16();
            this._tagId = (TagType)this._tagNumber;
            this._type = (TagDataType)tiffReader.ReadInt16();
            this._count = tiffReader.ReadInt32();

            if (this._count < 1)
            {
                throw new InvalidFileStructureException("Invalid count value for tag " + _tagId + " (" + _count + ").");
            }
            if (this._type != TagDataType.SHORT && this._type != TagDataType.LONG)
            {
                throw new InvalidFileStructureException("Invalid data type value for tag " + _tagId + " (" + _type + ").");
            }

            // These four bytes hold either the offset of the values or the values themselves.
            _offset = tiffReader.ReadInt32();
            // Example: 3 SHORTs take 6 bytes, so the stream seeks to the offset; 2 SHORTs take 4
            // bytes and fit in the entry.
            if (dataOustideIfd(_type, _count))
            {
                tiffReader.BaseStream.Seek(_offset, System.IO.SeekOrigin.Begin);
            }
            else
            {
                // The stream steps back over the four bytes just read, so that small values are
                // read from the entry itself.
                tiffReader.BaseStream.Seek(-4, System.IO.SeekOrigin.Current);
            }
            for (int i = 0; i < _count; i++)
            {
                // SHORT values are widened to UInt32, so callers get one element type whichever
                // field type the entry has.
                _tagData.Add(_type == TagDataType.SHORT ? tiffReader.ReadUInt16() : tiffReader.ReadUInt32());
            }
        }

        protected override IList tifTagData
        {
            get { return TagData; }
            set { TagData = (List<UInt32>)value; }
        }

        public new List<UInt32> TagData
        {
            get { return _tagData; }
            set
            {
                if (value == null) { throw new ArgumentException("tag data null"); }
                this._tagData = value;
            }
        }
    }
}
