/*
 * Declares what callers can read from a decoder: the WPF codec description and the collection of
 * decoded bitmap frames.
 */
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace Tordaria.Gis.ImagingServices.Base
{
    public interface ISimpleBitmapDecoder
    {
        BitmapCodecInfo CodecInfo { get; }
        ReadOnlyCollection<BitmapFrame> Frames { get; }
    }
}
