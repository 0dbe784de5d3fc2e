using System;
using System.Collections;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// One entry of a TIFF Image File Directory: tag number, field type, value count and the
    /// value (or offset to the values) as read from the 12-byte entry.
    /// </summary>
    public abstract class TagBase
    {
        protected ushort _tagNumber;
        protected TagType _tagId;
        protected TagDataType _type;
        protected int _count;
        protected int _offset;

        protected abstract IList tifTagData { get; set; }

        /// <summary>
        /// The tag values.
        /// </summary>
        public IList TagData
        {
            get { return tifTagData; }
        }

        public int Count
        {
            get { return _count; }
        }

        public TagType Id
        {
            get { return _tagId; }
        }

        public TagDataType Type
        {
            get { return _type; }
        }

        public bool isInt()
        {
            return _type == TagDataType.BYTE || _type == TagDataType.SHORT || _type == TagDataType.LONG;
        }

        /// <summary>
        /// True when the values take more than the four bytes of the entry, so the entry holds
        /// an offset to them.
        /// </summary>
        protected static bool dataOustideIfd(TagDataType type, int count)
        {
            int size;
            switch (type)
            {
                case TagDataType.SHORT:
                case TagDataType.SSHORT:
                    size = 2;
                    break;
                case TagDataType.LONG:
                case TagDataType.SLONG:
                case TagDataType.FLOAT:
                    size = 4;
                    break;
                case TagDataType.RATIONAL:
                case TagDataType.SRATIONAL:
                case TagDataType.DOUBLE:
                    size = 8;
                    break;
                default:
                    size = 1;
                    break;
            }
            return (long)size * count > 4;
        }
    }
}
