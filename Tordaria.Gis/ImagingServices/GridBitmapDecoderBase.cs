using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Tordaria.Gis.ImagingServices
{
    /// <summary>
    /// IGridBitmapDecoder provides a common interface for implementing GridBitmapDecoders.
    /// This interface allows us to constrain our generic type to objects that support the
    /// properties exposed by this interface
    /// <see cref="GridBitmapDecoderBase">GridBitmapDecoderBase</see>
    /// </summary>
    public interface IGridBitmapDecoder
    {
        /// <summary>
        /// Lets generic code built on this interface read the codec description without knowing the
        /// concrete decoder type.
        /// </summary>
        BitmapCodecInfo CodecInfo { get; }
        ReadOnlyCollection<BitmapFrame> Frames { get; }
    }

    /// <summary>
    /// GridBitmapDecoderBase allows us to write base class code and template code that allows
    /// us to avoid duplication of code between various BitmapDecoders.
    /// Its strengths are clearest when used in concert with IGridBitmapDecoder and its concrete
    /// implementations.
    /// </summary>
    public abstract class GridBitmapDecoderBase : SimpleBitmapDecoder, IGridBitmapDecoder
    {
        #region Constructors (uri and stream)
        /// <summary>
        /// Constructor for stream data.
        /// </summary>
        /// <param name="data">Stream</param>
        /// <param name="createOptions">BitmapCreateOptions</param>
        /// <param name="cacheOption">BitmapCacheOption</param>
        protected GridBitmapDecoderBase(Stream data, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
            : base(data, createOptions, cacheOption)
        {
        }

        /// <summary>
        /// Constructor for file. Opens a read-only filestream on the local path of the URI.
        /// </summary>
        /// <param name="fileUri">File being processed.</param>
        /// <param name="createOptions">BitmapCreateOptions</param>
        /// <param name="cacheOption">BitmapCacheOption</param>
        protected GridBitmapDecoderBase(Uri fileUri, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
            : base(null, createOptions, cacheOption)
        {

            // Only file URIs are accepted, because the stream is opened from LocalPath; any other
            // scheme fails here before a file is touched.
            if (!fileUri.IsFile)
            {
                throw new ArgumentException("invalid URI" + fileUri.ToString());
            }

            // we handle our own stream.
            _data = new FileStream(fileUri.LocalPath, FileMode.Open, FileAccess.Read);
        }

        #endregion
    }
}
