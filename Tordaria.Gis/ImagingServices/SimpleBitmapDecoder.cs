/*
 * Defines a decoder contract that exposes codec information and a read-only list of frames, plus
 * an abstract base that keeps the source stream and the WPF create and cache options for
 * subclasses.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Tordaria.Gis.ImagingServices
{
    public interface ISimpleBitmapDecoder
    {
        BitmapCodecInfo CodecInfo { get; }

        ReadOnlyCollection<BitmapFrame> Frames { get; }
    }

    /// <summary>
    /// Deriving from DispatcherObject ties each instance to the dispatcher of the thread that
    /// created it.
    /// </summary>
    public abstract class SimpleBitmapDecoder : DispatcherObject, ISimpleBitmapDecoder
    {
        protected BitmapCreateOptions _createOptions;
        protected BitmapCacheOption _cacheOption;
        protected Stream _data;

        /// <summary>
        /// The constructor only stores its arguments, so the stream is not read here and no frames
        /// are decoded.
        /// </summary>
        protected SimpleBitmapDecoder(Stream data,
            BitmapCreateOptions createOptions,
            BitmapCacheOption cacheOption)
        {
            _createOptions = createOptions;
            _cacheOption = cacheOption;
            _data = data;
        }


        #region ISimpleBitmapDecoder Members

        public abstract BitmapCodecInfo CodecInfo { get; }
        public abstract ReadOnlyCollection<BitmapFrame> Frames { get; }

        #endregion ISimpleBitmapDecoder Members

    }
}
