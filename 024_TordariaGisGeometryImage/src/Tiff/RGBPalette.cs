/*
 * Stores an indexed palette as three parallel int arrays, one for each of red, green and blue,
 * each numEntries long, with samples limited to 0..maxValue. putSample and put enforce that range,
 * and they turn a bad entry or channel index into an ArgumentException. getSample does the same
 * for reads. clone copies entry by entry through these accessors. isGray and isBlackAndWhite scan
 * every entry to classify the palette.
 */
using System;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Stores a color palette, usually associated with an indexed tiled image (one that uses FieldEnum.PhotometricInterpretation.PALETTE),
    /// but can be used to represent <b>any</b> indexed palette, associated with <b>any</b> image.  This class can store
    /// palettes larger than 256 entries and with more than 8 bits of precision.  However, tha ability to read and write
    /// such palettes is not inherent to this class; it is dependant on the code performing the file input-output operations.
    /// </summary>
    public class RGBPalette
    {
        /// <summary>
        /// Laid out as [channel][entry]. The Red, Green and Blue constants index the first
        /// dimension inside the class, while the public methods cast an RGBIndex to int.
        /// </summary>
        int[][]      data;
        int          numEntries;
        int          maxValue;

        const int    Red   =  0;
        const int    Green =  1;
        const int    Blue  =  2;

        /// <summary>
        /// numEntries must be at least 1, while maxValue is taken as given. Every sample starts at
        /// 0, the default for new int arrays.
        /// </summary>
        public RGBPalette( int numEntries, int maxValue )
        {
            if( numEntries < 1 )
            {
                throw new ArgumentException( "Error -- numEntries must be larger than 0." );
            }

            this.numEntries = numEntries;
            this.maxValue   = maxValue;

            data = new int[3][];

            for( int i = 0; i < 3; i++ )
            {
                data[i] = new int[ numEntries ];
            }
        }

        /// <summary>
        /// Uses a maxValue of 255, which suits ordinary 8-bit palettes.
        /// </summary>
        public RGBPalette( int numEntries ) : this( numEntries, (int)Byte.MaxValue ) { }

        /// <summary>
        /// Returns object, so callers must cast to RGBPalette. The copy keeps the same size and
        /// maxValue, and each value passes putSample's range check because it already met that
        /// range in this palette.
        /// </summary>
        public object clone()
        {
            RGBPalette clonedObj = new RGBPalette( this.getNumEntries(),
                                                   this.getMaxValue() );

            for( int i = 0; i < this.getNumEntries(); i++ )
            {
                clonedObj.putSample( RGBIndex.Red,   i, this.getSample( RGBIndex.Red,   i ) );
                clonedObj.putSample( RGBIndex.Green, i, this.getSample( RGBIndex.Green, i ) );
                clonedObj.putSample( RGBIndex.Blue,  i, this.getSample( RGBIndex.Blue,  i ) );
            }

            return clonedObj;
        }

        /// <summary>
        /// Counts int elements, not bytes: a 256-entry palette reports 768.
        /// </summary>
        public long getAllocatedMemory()
        {
            long allocMem = 0;

            if( data != null )
            {
                for( int i = 0; i < data.Length; i++ )
                {
                    if( data[i] != null )
                    {
                        allocMem += data[i].Length;
                    }
                }
            }

            return allocMem;
        }

        public int getMaxValue()
        {
            return maxValue;
        }

        public int getNumEntries()
        {
            return numEntries;
        }

        /// <summary>
        /// Catching the array exception turns a bad channel or entry index into an
        /// ArgumentException that states the valid ranges.
        /// </summary>
        public int getSample( RGBIndex channelIndex, int entryIndex )
        {
            try
            {
                return data[(int)channelIndex][entryIndex];
            }
            catch( IndexOutOfRangeException )
            {
                throw new ArgumentException( "Entry must be from 0 to " + ( numEntries - 1 ) + ", channel from 0 to 2." );
            }
        }

        /// <summary>
        /// Returns a copy, so changes to the returned array leave the palette unchanged.
        /// </summary>
        public int[] getSamples( RGBIndex channelIndex )
        {
            if( channelIndex < RGBIndex.Red || channelIndex > RGBIndex.Blue )
            {
                throw new ArgumentException( "Invalid channel index, must be from 0 to 2." );
            }

            int[] newArray = new int[data[(int)channelIndex].Length];

            Array.Copy( data[(int)channelIndex], 0, newArray, 0, newArray.Length );

            return newArray;
        }

        /// <summary>
        /// An entry passes only if all three channels are equal and that value is either 0 or
        /// maxValue. With maxValue 255, (0,0,0) and (255,255,255) pass, but (128,128,128) fails the
        /// last test and the method returns false at that entry.
        /// </summary>
        public bool isBlackAndWhite()
        {
            for( int i = 0; i < this.numEntries; i++ )
            {
                if( data[Red][i]   !=  data[Green][i] ||
                    data[Green][i] !=  data[Blue][i] ||
                    ( data[Blue][i] != 0 &&
                      data[Blue][i] != maxValue ) )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looser than isBlackAndWhite: an entry only needs three equal channels, so (128,128,128)
        /// counts as gray.
        /// </summary>
        public bool isGray()
        {
            for( int i = 0; i < this.numEntries; i++ )
            {
                if( data[Red][i]   !=  data[Green][i] ||
                    data[Green][i] !=  data[Blue][i] )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The channels are written one at a time. If green is out of range, red has already been
        /// stored before the exception is thrown.
        /// </summary>
        public void put( int entryIndex, int red, int green, int blue )
        {
            putSample( RGBIndex.Red,   entryIndex, red   );
            putSample( RGBIndex.Green, entryIndex, green );
            putSample( RGBIndex.Blue,  entryIndex, blue  );
        }

        public void putSample( RGBIndex channelIndex, int entryIndex, int newValue )
        {
            // The value is checked before the index, so an out-of-range value is reported even
            // when the index is also bad.
            if( newValue < 0 || newValue > maxValue )
            {
                throw new ArgumentException( "Value must be from 0 to " + maxValue + "; argument is " + newValue + "." );
            }

            try
            {
                data[(int)channelIndex][entryIndex] = newValue;
            }
            catch( IndexOutOfRangeException )
            {
                throw new ArgumentException( "Entry must be from 0 to " + ( numEntries - 1 ) + ", channel from 0 to 2." );
            }
        }
    }
}
