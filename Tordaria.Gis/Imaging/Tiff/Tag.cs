using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// Represents a TIFF Image File Directory tag.
    /// </summary>
    public class Tag : TagBase
    {
        #region Fields

        protected List<Object> _tagData;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a TIFF Image File Directory tag from the specified data.
        /// </summary>
        /// <param name="tiffReader">A <see cref="TiffReader">TiffReader</see> that contains the tag data.</param>
        internal Tag(TiffReader tiffReader)
        {
            this._tagNumber = tiffReader.ReadUInt16();

            try
            {
                this._tagId = (TagType)this._tagNumber;
            }
            catch
            {
                this._tagId = TagType.UNKNOWN;
            }

            this._type = (TagDataType)tiffReader.ReadInt16();
            this._count = tiffReader.ReadInt32();

            if (this._count < 1)
            {
                return;
            }
            else
            {
                this.prepareTagData(tiffReader);
            }

        }

        /// <summary>
        /// Creates a TIFF Image File Directory tag from the specified data.
        /// </summary>
        /// <param name="ifd">The parent <see cref="ImageFileDirectory">Image File Directory</see>.</param>
        /// <param name="id">The <see cref="TagType">tag ID</see>.</param>
        /// <param name="type">The <see cref="TagDataType">tag value type</see>.</param>
        /// <param name="count">The tag value count.</param>
        /// <param name="offset">The tag value offset.</param>
        public Tag(ImageFileDirectory ifd, TagType id, TagDataType type, int count, int offset)
        {
            this._tagId = id;
            this._type = type;
            this._count = count;

            if (count < 1)
            {
                throw new ArgumentException("Tiff tag count value must not be smaller than 1: " + count);
            }

            this._offset = offset;
            this._tagData = null;
        }

        /// <summary>
        /// Creates a TIFF Image File Directory tag from the specified data.
        /// </summary>
        /// <param name="ifd">The parent <see cref="ImageFileDirectory">Image File Directory</see>.</param>
        /// <param name="id">The <see cref="TagType">tag ID</see>.</param>
        /// <param name="type">The <see cref="TagDataType">tag value type</see>.</param>
        /// <param name="count">The tag value count.</param>
        /// <param name="offset">The tag value offset.</param>
        /// <param name="tagData">Contains a list of all tag values.</param>
        public Tag(ImageFileDirectory ifd, TagType id, TagDataType type, int count, int offset, List<Object> tagData) : this(ifd, id, type, count, offset)
        {
            this._tagData = tagData;
        }

        #endregion

        protected override IList tifTagData
        {
            get
            {
                return TagData;
            }
            set
            {
                TagData = (List<Object>)value;
            }
        }

        /// <summary>
        /// Returns a list of all tag values.
        /// </summary>
        /// <remarks>May return null if the tag does not contain additional data.</remarks>
        public List<Object> TagData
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

        /// <summary>
        /// Returns the number of elements this tag contains.
        /// </summary>
        public int Count
        {
            get
            {
                return this._count;
            }
        }

        /// <summary>
        /// Converts the tag value at the specified index.
        /// </summary>
        /// <param name="index">The tag value index.</param>
        /// <returns>The converted tag value.</returns>
        public int getElementAsInt(int index)
        {
            Object o = this.getObject(index);
            if (o == null)
            {
                throw new ArgumentException("Tag does not contain a list of values.");
            }
            else if (o.GetType() == typeof(System.Int16))
            {
                return (Int16)o;
            }
            else if (o.GetType() == typeof(UInt16))
            {
                return (UInt16)o;
            }
            else if (o.GetType() == typeof(System.Int32))
            {
                return (Int32)o;
            }
            else if (o.GetType() == typeof(UInt32))
            {
                return (int)(UInt32)o;
            }
            else if (o.GetType() == typeof(Byte))
            {
                return (Byte)o;
            }
            else
            {
                throw new ArgumentException("Element #" + index + " is not an integer value.");
            }
        }

        /// <summary>
        /// Returns the tag ID.
        /// </summary>
        public TagType Id
        {
            get
            {
                return this._tagId;
            }
        }

        /// <summary>
        /// Returns the tag value at the specified index.
        /// </summary>
        /// <param name="index">The tag value index.</param>
        /// <returns>The requested tag value (may be <c>null</c>).</returns>
        public Object getObject(int index)
        {
            if (this._tagData == null)
            {
                return null;
            }
            return this._tagData[index];
        }

        /// <summary>
        /// Returns the offset to the first tag value.
        /// </summary>
        public int Offset
        {
            get
            {
                return this._offset;
            }
        }

        /// <summary>
        /// Returns the string value if this tag stores a <see cref="TagDataType.ASCII">ASCII</see> string.
        /// </summary>
        /// <returns>The tag string value.</returns>
        public String getString()
        {
            if (this._tagData != null && this._tagData.Count > 0)
            {
                Object o = this._tagData[0];
                if (o != null && o.GetType() == typeof(System.String))
                {
                    return (String)o;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the tag value type.
        /// </summary>
        public TagDataType Type
        {
            get
            {
                return this._type;
            }
        }

        /// <summary>
        /// Returns if the tag value is a <see cref="TagDataType.BYTE">BYTE</see>, <see cref="TagDataType.SHORT">SHORT</see> or <see cref="TagDataType.LONG">LONG</see>.
        /// </summary>
        /// <returns><c>True</c> on success. Otherwise, <c>false</c>.</returns>
        public bool isInt()
        {
            return this._type == TagDataType.BYTE || this._type == TagDataType.SHORT || this._type == TagDataType.LONG;
        }

        /// <summary>
        /// Returns a human readable name representing the tag.
        /// </summary>
        /// <returns>A string representing this instance.</returns>
        public override String ToString()
        {
            return this._tagId.ToString();
        }

        public static TagBase Create(TiffReader tiffReader)
        {
            ushort tagNumber = tiffReader.ReadUInt16();
            TagType tagType;
            try
            {
                tagType = (TagType)tagNumber;
            }
            catch
            {
                tagType = TagType.UNKNOWN;
            }
            // the tag constructors read the entry from its start
            tiffReader.BaseStream.Seek(-2, System.IO.SeekOrigin.Current);

            switch (tagType)
            {
                case TagType.COLORMAP:
                    return new UShortArrayTag(tiffReader);

                case TagType.STRIPOFFSETS:
                case TagType.TILEOFFSETS:

                case TagType.STRIPBYTECOUNTS:
                case TagType.TILEBYTECOUNTS:
                    return new UIntArrayTag(tiffReader);

                default:
                    return new Tag(tiffReader);
            }
        }

        protected void prepareTagData(TiffReader tiffReader)
        {
            _offset = tiffReader.ReadInt32();
            _tagData = new List<Object>();
            byte[] ascii;

            if (dataOustideIfd(this._type, this._count))
            {
                /* Offset points to a list of values.
                 * Read in all values from the list.
                 */
                tiffReader.BaseStream.Seek(_offset, System.IO.SeekOrigin.Begin);

                long remaining = tiffReader.BaseStream.Length - tiffReader.BaseStream.Position;
                if (_count > remaining)
                {
                    throw new InvalidFileStructureException("Invalid count value for tag " + _tagId + " (" + _count + ").");
                }

                if (this._type == TagDataType.ASCII)
                {
                    ascii = new byte[_count];
                }
                else
                {
                    // Dummy.
                    ascii = new byte[1];
                }

                for (int i = 0; i < _count; i++)
                {
                    switch (this._type)
                    {
                        case TagDataType.BYTE:
                        case TagDataType.SBYTE:
                            {
                                _tagData.Add(tiffReader.ReadByte());
                                break;
                            }
                        case TagDataType.ASCII:
                            {
                                ascii[i] = tiffReader.ReadByte();
                                break;
                            }
                        case TagDataType.SHORT:
                            {
                                _tagData.Add(tiffReader.ReadUInt16());
                                break;
                            }
                        case TagDataType.SSHORT:
                            {
                                _tagData.Add(tiffReader.ReadInt16());
                                break;
                            }
                        case TagDataType.LONG:
                            {
                                _tagData.Add(tiffReader.ReadUInt32());
                                break;
                            }
                        case TagDataType.SLONG:
                            {
                                _tagData.Add(tiffReader.ReadInt32());
                                break;
                            }
                        case TagDataType.DOUBLE:
                            {
                                _tagData.Add(tiffReader.ReadDouble());
                                break;
                            }
                        case TagDataType.FLOAT:
                            {
                                _tagData.Add(tiffReader.ReadSingle());
                                break;
                            }
                        case TagDataType.RATIONAL:
                            {
                                _tagData.Add(new Rational(tiffReader.ReadInt32(), tiffReader.ReadInt32()));
                                break;
                            }
                    }
                }
                if (this._type == TagDataType.ASCII)
                {
                    this._tagData.Add(System.Text.Encoding.ASCII.GetString(ascii));
                }
            }
            else
            {
                /* No offset, data is inside the IFD.
                 * Add the offset to the tag data.
                 * byte[4], short[2] are read from the entry in the file's byte order.
                 */
                if (_type == TagDataType.ASCII)
                {
                    this._tagData.Add(System.Text.Encoding.ASCII.GetString(BitConverter.GetBytes(_offset)));
                }
                else if (_type == TagDataType.SHORT || _type == TagDataType.SSHORT || _type == TagDataType.BYTE || _type == TagDataType.SBYTE)
                {
                    tiffReader.BaseStream.Seek(-4, System.IO.SeekOrigin.Current);
                    for (int i = 0; i < _count; i++)
                    {
                        this._tagData.Add(_type == TagDataType.SHORT ? tiffReader.ReadUInt16() : _type == TagDataType.SSHORT ? tiffReader.ReadInt16() : (int)tiffReader.ReadByte());
                    }
                }
                else
                {
                    this._tagData.Add(_offset);
                }
            }
        }
    }
}
