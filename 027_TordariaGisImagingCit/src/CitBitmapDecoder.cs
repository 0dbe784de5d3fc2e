/*
 * Turns a CIT stream into a single WPF BitmapFrame. The constructor stores the create and cache
 * options and checks the magic number at the stream's current position. It then calls
 * prepareFrames, where CitBitmap.Create reads the header again from the start, checks the data
 * type code and builds the bitmap. That bitmap is wrapped as the only frame in Frames.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Collections.ObjectModel;

namespace Tordaria.Gis.Imaging.Cit
{
    public class CitBitmapDecoder
    {
        protected Stream _citStream;

        protected BitmapCreateOptions _createOptions;
        protected BitmapCacheOption _cacheOption;
        protected ReadOnlyCollection<BitmapFrame> _frames;

        #region Construction

        public CitBitmapDecoder(Stream citStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            _createOptions = createOptions;
            _cacheOption = cacheOption;
            _citStream = citStream;
            //*** read and parse the file header ***
            System.IO.BinaryReader citReader = new BinaryReader(_citStream);
            // The magic check reads from wherever the stream currently is, while CitBitmap.Create
            // seeks to 0 first. A wrong value throws ArgumentException before any frame is built.
            readHeaderMagicNumber(citReader);

            //prepare the frames.....
            prepareFrames(_citStream);
        }

        #endregion

        #region Properties

        public ReadOnlyCollection<BitmapFrame> Frames
        {
            get
            {
                return _frames;
            }
        }
        #endregion

        protected UInt16 readHeaderMagicNumber(BinaryReader citReader)
        {
            UInt16 magicNumber = citReader.ReadUInt16();
            if (magicNumber != 0x908) throw new ArgumentException("not a ingr file");
            return magicNumber;
        }

        protected void prepareFrames(Stream citStream)
        {
            //*** read and parse the file header ***
            CitBitmap cit = CitBitmap.Create(citStream, _createOptions, _cacheOption);
            BitmapFrame citFrame;
            List<BitmapFrame> citFrames = new List<BitmapFrame>();
            citFrame = BitmapFrame.Create(cit);
            citFrames.Add(citFrame);

            // Frames is set only here, so after the constructor succeeds it holds exactly one
            // frame.
            _frames = new ReadOnlyCollection<BitmapFrame>(citFrames);

        }
    }
}
