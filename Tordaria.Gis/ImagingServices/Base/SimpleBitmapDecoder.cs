/*
 * Holds the source stream and WPF decode options for concrete decoders, which supply CodecInfo and
 * Frames; DispatcherObject ties each instance to its creating thread's dispatcher.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Tordaria.Gis.ImagingServices.Base
{
    public abstract class SimpleBitmapDecoder : DispatcherObject, ISimpleBitmapDecoder
    {
        protected BitmapCreateOptions _createOptions;
        protected BitmapCacheOption _cacheOption;
        protected Stream _data;

        public abstract BitmapCodecInfo CodecInfo { get; }

        public abstract ReadOnlyCollection<BitmapFrame> Frames { get; }

        /// <summary>
        /// Stores the arguments unchecked, so a null stream stays null until a subclass reads it.
        /// </summary>
        protected SimpleBitmapDecoder(Stream data, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            _createOptions = createOptions;
            _cacheOption = cacheOption;
            _data = data;
        }
    }
}
