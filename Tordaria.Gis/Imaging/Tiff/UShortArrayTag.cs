/*
 * Reads a TIFF COLORMAP directory entry as a list of unsigned 16-bit values. Tag.Create rewinds
 * two bytes before calling the constructor, so the constructor reads the entry from its start: tag
 * number, type, count and the 4-byte value or offset. A tag other than COLORMAP, a count below 1
 * or a type other than SHORT throws. prepareTagData either seeks to the offset and reads count
 * values there, or stores the entry's own value when dataOustideIfd says the values fit inside the
 * entry.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Tordaria.Gis.Imaging.Tiff
{
    #region UShortArrayTag

    /// <summary>
    /// Represents a TIFF Image File Directory UShort Array tag.
    /// </summary>
    public class UShortArrayTag : TagBase
    {
        #region Fields

        /// <summary>
        /// Filled by prepareTagData; starts as an empty list rather than null.
        /// </summary>
        protected List<UInt16> _tagData;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a TIFF Image File Directory UShort Array tag from the specified data.
        /// </summary>
        /// <param name="tiffReader">A <see cref="TiffReader">TiffReader</see> that contains the tag data.</param>
        internal UShortArrayTag(TiffReader tiffReader): base()
        {
            this._tagData = new List<UInt16>();
            this._tagNumber = tiffReader.ReadUInt16();

            try
            {
                this._tagId = (TagType)this._tagNumber;
            }
            catch
            {
                this._tagId = TagType.UNKNOWN;
            }

            // Checked before the rest of the entry is read, so a wrong id throws with the stream
            // just past the tag number.
            if (this._tagId != TagType.COLORMAP)
            {
                throw new ArgumentException("special tag cant be created for id = " + this._tagId);
            }

            this._type = (TagDataType)tiffReader.ReadInt16();
            this._count = tiffReader.ReadInt32();

            if (_count < 1)
            {
                throw new InvalidFileStructureException("Invalid count value for tag " + _tagId + " (" + _count + ").");
            }

            if (this._type != TagDataType.SHORT)
            {
                throw new InvalidFileStructureException("Invalid data type value for tag " + _tagId + " (" + _count + ").");
            }

            this.prepareTagData(tiffReader);
        }

        #endregion

        /// <summary>
        /// Setting through the IList view needs a List&lt;UInt16&gt;: another list type throws
        /// InvalidCastException, and null throws ArgumentException from TagData.
        /// </summary>
        protected override IList tifTagData
        {
            get
            {
                return TagData;
            }
            set
            {
                this.TagData = (List<UInt16>)value;
            }
        }

        /// <summary>
        /// Returns a list of all tag values.
        /// </summary>
        /// <remarks>May return null if the tag does not contain additional data.</remarks>
        public List<UInt16> TagData
        {
            get
            {
                return _tagData;
            }
            set
            {
                if (value == null) { throw new ArgumentException("tag data null"); }
                this._tagData = value;
            }
        }

        protected void prepareTagData(TiffReader tiffReader)
        {
            // The last four bytes of the entry: an offset when the values lie elsewhere, otherwise
            // the value itself.
            _offset = tiffReader.ReadInt32();

            if (dataOustideIfd(_type, _count))
            {
                /* Offset points to a list of values.
                 * Read in all values from the list.
                 */
                tiffReader.BaseStream.Seek(_offset, System.IO.SeekOrigin.Begin);

                // Compares the value count with the bytes left after the offset; a larger count
                // throws.
                long remaining = tiffReader.BaseStream.Length - tiffReader.BaseStream.Position;
                if (_count > remaining)
                {
                    throw new InvalidFileStructureException("Invalid count value for tag " + _tagId + " (" + _count + ").");
                }

                // Leaves the stream after the last value, not after the directory entry.
                for (int i = 0; i < _count; i++)
                {
                    switch (this._type)
                    {
                        case TagDataType.BYTE:
                            {
                                _tagData.Add(tiffReader.ReadUInt16());
                                break;
                            }
                        case TagDataType.SHORT:
                            {
                                _tagData.Add(tiffReader.ReadUInt16());
                                break;
                            }
                    }
                }
            }
            else
            {
                // Only the low 16 bits of the 4-byte field are kept.
                this._tagData.Add((UInt16)this._offset);
            }
        }
    }

    #endregion
}
