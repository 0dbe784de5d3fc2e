/*
 * Parses one TIFF image file directory from a TiffReader that is positioned at the directory's
 * entry count. The constructor visits the 12-byte entries in turn and stores each tag that
 * Tag.Create returns, keyed by its id. It then reads the offset of the next directory and checks
 * the stored tags by id. Those checks throw InvalidFileStructureException or
 * UnsupportedTypeException when a tag's count or data type does not fit. The checks run only after
 * every tag is stored, because the photometric step looks up a second tag in the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Tordaria.Gis.Imaging.Tiff
{
	public class ImageFileDirectory
	{
		/// <summary>
		/// One tag per id; Dictionary.Add throws ArgumentException if a directory holds the same id
		/// twice.
		/// </summary>
		private Dictionary<TagType, TagBase> _tags;
		/// <summary>
		/// Filled only when a DATETIME tag is present, and held trimmed.
		/// </summary>
		private string dateTime;
		/// <summary>
		/// Read as a signed 32-bit value right after the last entry and exposed through
		/// NextTableOffset.
		/// </summary>
		private long _nextTablePtr;
		#region _ Object Management _ 
		/// <summary>
		/// Only sets up the tag dictionary; instances are built through the TiffReader constructor,
		/// which chains to this one.
		/// </summary>
		private ImageFileDirectory()
		{
			_tags = new Dictionary<TagType, TagBase>();
		}
		#endregion
		#region _ Creator _ 

		internal ImageFileDirectory(TiffReader tiffReader) : this()
		{
			// The count is a signed 16-bit read, so it can never exceed 32767 entries; zero
			// entries skips the loop.
			int numTags = tiffReader.ReadInt16();
			if(numTags < 0) {
				throw new InvalidFileStructureException("Number of tags in IFD smaller than 1 @" + tiffReader.BaseStream.Position + ": " + numTags);
			}
			// Base position for the 12-byte entry stride used both in the loop and for the
			// next-directory offset.
			long entries = tiffReader.BaseStream.Position;
			for(int t=0; t < numTags; t++) {
				// a tag whose values lie outside the entry leaves the reader there
				tiffReader.BaseStream.Seek(entries + t * 12, SeekOrigin.Begin);
				TagBase tag = Tag.Create(tiffReader);
				// A null result from Tag.Create leaves no key, so later lookups and checks simply
				// do not see that entry.
				if(tag != null) {
					_tags.Add(tag.Id, tag);
				}
			}
			// The offset of the next directory follows the last entry.
			tiffReader.BaseStream.Seek(entries + numTags * 12, SeekOrigin.Begin);
			_nextTablePtr = tiffReader.ReadInt32();
			// Must follow loading of all entries; checkContent has an empty body.
			validateSpecifisTags();
			checkContent();
		}
		#endregion
		#region _ Public accessors _ 
		/// <summary>
		/// Uses the indexer, so an id that is not stored throws KeyNotFoundException rather than
		/// returning null.
		/// </summary>
		public TagBase GetTag(TagType tId)
		{
			return _tags[tId];
		}
		/// <summary>
		/// Dispatches on each stored tag's id. Ids without a case, and ids listed with an empty
		/// case such as THRESHHOLDING, pass without checks. The first failing tag stops the walk
		/// with an exception.
		/// </summary>
		public void validateSpecifisTags()
		{
			TagBase tag;
			foreach(KeyValuePair<TagType, TagBase> t in _tags) {
				tag = t.Value;
				switch(tag.Id) {
					case TagType.IMAGEWIDTH:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for image width (count=" + tag.Count + ", type=" + tag.Type + ").");
						}
						break;
					case TagType.IMAGELENGTH:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for image height (count=" + tag.Count + ", type=" + tag.Type + ").");
						}
						break;
					case TagType.BITSPERSAMPLE:
						// The cast requires the stored object to be a Tag, not only a TagBase, or
						// it throws InvalidCastException.
						checkBitsPerSample((Tag)tag);
						break;
					case TagType.COMPRESSION:
						checkCompression(tag);
						break;
					case TagType.THRESHHOLDING:
						break;
					case TagType.TILEOFFSETS:
						checkTileOffsets(tag);
						break;
					case TagType.PHOTOMETRIC:
						preparePhotometric(tag);
						break;
					case TagType.ORIENTATION:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for image height (count=" + tag.Count + ", type=" + tag.Type + ").");
						}
						break;
					case TagType.XRESOLUTION:
						// Unlike the integer tags, the resolutions must be exactly one RATIONAL
						// value.
						if(tag.Count != 1 || tag.Type != TagDataType.RATIONAL) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for planar configuration.");
						}
						break;
					case TagType.YRESOLUTION:
						if(tag.Count != 1 || tag.Type != TagDataType.RATIONAL) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for planar configuration.");
						}
						break;
					case TagType.RESOLUTIONUNIT:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for planar configuration.");
						}
						break;
					case TagType.PLANARCONFIG:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for planar configuration.");
						}
						break;
					case TagType.ROWSPERSTRIP:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for image height.");
						}
						break;
					case TagType.SAMPLESPERPIXEL:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for samples per pixel.");
						}
						break;
					case TagType.STRIPBYTECOUNTS:
						checkStripByteCounts(tag);
						break;
					case TagType.DATETIME:
						prepareDateTime((Tag)tag);
						break;

					// These descriptive and layout tags are accepted as they are.
					case TagType.DOCUMENTNAME:
					case TagType.IMAGEDESCRIPTION:
					case TagType.MAKE:
					case TagType.MODEL:
					case TagType.PREDICTOR:
					case TagType.CELLWIDTH:
					case TagType.CELLLENGTH:
					case TagType.FILLORDER:
					case TagType.WHITEPOINT:
					case TagType.PRIMARYCHROMATICITIES:
					case TagType.MINSAMPLEVALUE:
					case TagType.MAXSAMPLEVALUE:
					case TagType.SOFTWARE:
					case TagType.ARTIST:
					case TagType.HOSTCOMPUTER:
					case TagType.HALFTONEHINTS:
						break;

					case TagType.TILEWIDTH:
						checkTileWidth(tag);
						break;
					case TagType.TILELENGTH:
						checkTileHeight(tag);
						break;
					case TagType.STRIPOFFSETS:
						checkStripOffsets(tag);
						break;
					case TagType.GROUP3OPTIONS:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for T4 Options.");
						}
						break;
					case TagType.GROUP4OPTIONS:
						if(tag.Count != 1 || !tag.isInt()) {
							throw new InvalidFileStructureException("Expected single byte/short/long value for T6 Options.");
						}
						break;
					case TagType.COLORMAP:
						prepareColorMap(tag);
						break;
				}
			}
		}
		#endregion
		private void checkContent()
		{
		}

		#region _ Supporting functions _ 

		public long NextTableOffset
		{
			get
			{
				return _nextTablePtr;
			}
		}

		/// <summary>
		/// Checks the count only; the message names the tag id.
		/// </summary>
		internal void checkTagParams(TagBase tag, int requiredCount)
		{
			if(tag.Count != requiredCount) {
				throw new InvalidFileStructureException("Tag " + tag.Id.ToString() + "has invalid count of data items (count=" + tag.Count + ", should be " + requiredCount.ToString() + ").");
			}
		}

		/// <summary>
		/// The count is checked first, so a tag with both a wrong count and a wrong type fails on
		/// the count.
		/// </summary>
		internal void checkTagParams(TagBase tag, TagDataType requiredType, int requiredCount)
		{
			checkTagParams(tag, requiredCount);
			if(tag.Type != requiredType) {
				throw new InvalidFileStructureException("Tag " + tag.Id.ToString() + "has invalid count of data items (count=" + tag.Count + ", should be " + requiredCount.ToString() + ").");
			}
		}

		internal void checkBitsPerSample(Tag tag)
		{
			if(!tag.isInt()) {
				throw new InvalidFileStructureException("Bits per sample value(s) must be byte/short/long; type=" + tag.Type);
			}
			// Values are range-checked only when there is exactly one; with several values only
			// the integer type is checked.
			if(tag.Count == 1) {
				for(int x=0; x < tag.Count; x++) {
					if(tag.getElementAsInt(x) < 1) {
						throw new InvalidFileStructureException("Bits per sample value #" + x + " is smaller than 1.");
					}
				}
			}
		}

		internal void prepareColorMap(TagBase tag)
		{
			// Example: a count of 9 passes both bounds, 10 fails here, and 771 is divisible by
			// three but fails the upper bound of 768 below.
			if(tag.Count % 3 != 0) {
				throw new InvalidFileStructureException("Number of palette entries must be divideable by three without rest; " + tag.Count);
			}
			if(tag.Count < 3 || tag.Count > 768) {
				throw new UnsupportedTypeException("Unsupported number of palette entries: " + tag.Count + ".");
			}
			if(tag.Type != TagDataType.SHORT) {
				throw new UnsupportedTypeException("Unsupported number type for palette entries: " + tag.Type);
			}
		}

		internal void checkCompression(TagBase tag)
		{
			// Ignores any tag whose id is not COMPRESSION.
			if(tag.Id != TagType.COMPRESSION) {
				return;
			}
			if(tag.Count != 1 || !tag.isInt()) {
				throw new InvalidFileStructureException("Expected  single byte/short/long value for compression (count=" + tag.Count + ", type=" + tag.Type + ").");
			}

		}

		internal void prepareDateTime(Tag tag)
		{
			// The string may be null, in which case the field stays null instead of being trimmed.
			dateTime = tag.getString();
			if(dateTime != null) {
				dateTime = dateTime.Trim();
			}
		}

		internal void preparePhotometric(TagBase tag)
		{
			byte[] lpixscale = new byte[8];
			int InteringraphOffset = 0;
			byte[] temp;
			TagBase intergraph;

			// Returns when the directory holds no INTERGRAPH_MAINIMAGE tag or its value is null.
			if(!_tags.TryGetValue(TagType.INTERGRAPH_MAINIMAGE, out intergraph) || intergraph == null) {
				return;
			}

			// Takes the tag data in groups of four elements. Each element goes through
			// Convert.ToUInt16, which throws OverflowException outside 0..65535. Its two bytes, in
			// machine byte order, fill the next quarter of an 8-byte buffer that is then read as a
			// double. With a count of 10, groups start at 0 and 4; at 8 the test 11 < 10 fails, so
			// the last two elements are not read.
			for(; InteringraphOffset + 3 < intergraph.Count; )
			{
				temp = BitConverter.GetBytes(Convert.ToUInt16(intergraph.TagData[InteringraphOffset]));
				Array.Copy(temp, 0, lpixscale, 0, 2);
				temp = BitConverter.GetBytes(Convert.ToUInt16(intergraph.TagData[InteringraphOffset + 1]));
				Array.Copy(temp, 0, lpixscale, 2, 2);
				temp = BitConverter.GetBytes(Convert.ToUInt16(intergraph.TagData[InteringraphOffset + 2]));
				Array.Copy(temp, 0, lpixscale, 4, 2);
				temp = BitConverter.GetBytes(Convert.ToUInt16(intergraph.TagData[InteringraphOffset + 3]));
				Array.Copy(temp, 0, lpixscale, 6, 2);

				double xpixscale = BitConverter.ToDouble(lpixscale, 0);
				uint test2 = BitConverter.ToUInt32(lpixscale, 0);
				int test3 = BitConverter.ToInt32(lpixscale, 0);

				InteringraphOffset += 4;
			}
		}

		internal void checkStripOffsets(TagBase tag)
		{
			// There must be at least one strip offset; when there are several, their type is not
			// checked here.
			if(tag.Count < 1) {
				throw new InvalidFileStructureException("Need at least one strip offset.");
			}
			if(tag.Count == 1 && !tag.isInt()) {
				throw new InvalidFileStructureException("There is only one strip offset, but its type is not integer.");
			}
		}

		internal void checkStripByteCounts(TagBase tag)
		{
			// Uses the same rules as the strip offsets: a count of at least one, and an integer
			// type when there is exactly one value.
			if(tag.Count < 1) {
				throw new InvalidFileStructureException("Need at least one strip offset.");
			}
			if(tag.Count == 1 && !tag.isInt()) {
				throw new InvalidFileStructureException("There is only one strip offset, but its type is not integer.");
			}
		}

		internal void checkTileOffsets(TagBase tag)
		{
			// Uses the same rules for tiles: at least one offset, and an integer type when there
			// is only one.
			if(tag.Count < 1) {
				throw new InvalidFileStructureException("Need at least one tile offset for tiled image.");
			}
			if(tag.Count == 1 && !tag.isInt()) {
				throw new InvalidFileStructureException("There is only one tile offset, but its type is not integer.");
			}
		}

		internal void checkTileHeight(TagBase tag)
		{
			// Tile height must be exactly one integer value.
			if(tag.Count != 1 || !tag.isInt()) {
				throw new InvalidFileStructureException("Expected single byte/short/long value for image height (count=" + tag.Count + ", type=" + tag.Type + ").");
			}

		}

		internal void checkTileWidth(TagBase tag)
		{
			// Tile width follows the same single-integer rule as tile height.
			if(tag.Count != 1 || !tag.isInt()) {
				throw new InvalidFileStructureException("Expected single byte/short/long value for image height (count=" + tag.Count + ", type=" + tag.Type + ").");
			}

		}
		#endregion
	}

}
