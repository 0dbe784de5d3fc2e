/*
 * Wraps a CIT stream or file as a WPF BitmapDecoder with exactly one frame. Each constructor lets
 * the base class set up _data and the create and cache options, then checks the two-byte 2312
 * magic value on _data. prepareFrames then builds a single BitmapFrame from what CitBitmap.Create
 * returns for that stream. Frames and CodecInfo just return what the constructor prepared.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.IO;
using Tordaria.Gis.ImagingServices;

namespace Tordaria.Gis.Imaging.Cit
{
     public class CitBitmapDecoder : GridBitmapDecoderBase
     {
         Tordaria.Gis.Imaging.Cit.CitCodecInfo _cInfo; 
         #region Constructors
         public CitBitmapDecoder(Stream citStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
             :base(citStream, createOptions, cacheOption)
         {
             _cInfo = new Tordaria.Gis.Imaging.Cit.CitCodecInfo(); 
             // The magic check reads from wherever _data is currently positioned; br is not
             // disposed, since disposing it would close _data.
             BinaryReader br = new BinaryReader(this._data);
             //bitmap definition
             readHeaderMagicNumber(br);
             prepareFrames( this._data);
         }
         /// <summary>
         /// decodeAs8bpp true gives the Indexed8 frame, false the 1-bit BlackWhite one.
         /// </summary>
         public CitBitmapDecoder(Stream citStream, bool decodeAs8bpp)
             : this(citStream, decodeAs8bpp ? BitmapCreateOptions.None : BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default)
         {
         }
         public CitBitmapDecoder(Uri FileUri, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
             :base(FileUri, createOptions, cacheOption)
         {
             _cInfo = new Tordaria.Gis.Imaging.Cit.CitCodecInfo(); 
             BinaryReader br = new BinaryReader(this._data);
             // The base opened this file, so a file that is refused is closed again here.
             try
             {
                 //bitmap definition
                 readHeaderMagicNumber(br);
                 prepareFrames( this._data);
             }
             catch
             {
                 this._data.Close();
                 throw;
             }
         }
         #endregion
         #region overrided Properties of BitmapDecoder
         /// <summary>
         /// Set once by prepareFrames to a one-frame collection.
         /// </summary>
         private ReadOnlyCollection<BitmapFrame> _frames;
         public override ReadOnlyCollection<BitmapFrame> Frames
         {
             get { return this._frames; }
         }
         public override BitmapCodecInfo CodecInfo
         {
             get { return this._cInfo; }
         }
         #endregion
         #region File reading functions
         protected ushort readHeaderMagicNumber(BinaryReader citReader)
         {
             ushort HTyp = citReader.ReadUInt16();
             //first 2 bytes must have decimal value 2312
             if (HTyp != 2312) { throw new ArgumentException("not a ingr file"); }
             return HTyp;
         }
         protected void prepareFrames(System.IO.Stream citStream)
         {
             // The decoder's create and cache options are passed on unchanged, together with the
             // same stream that the magic check read.
             Tordaria.Gis.Imaging.Cit.CitBitmap prew = Tordaria.Gis.Imaging.Cit.CitBitmap.Create(citStream, this._createOptions, this._cacheOption);
             List<BitmapFrame> outFrames = new List<BitmapFrame>();
             outFrames.Add(BitmapFrame.Create(prew));
             this._frames = new ReadOnlyCollection<BitmapFrame>(outFrames);
         }
         #endregion
     }
}
