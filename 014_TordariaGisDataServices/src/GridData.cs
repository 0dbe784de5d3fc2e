/*
 * Opens a raster file as a grid dataset. Create looks up a decoder registered for the file's
 * extension in the "GridDataDecoders" component group and builds it from the file's local path. It
 * then wraps every decoded frame in a GridFrame that carries the caller's bounds. A missing
 * decoder, an unrecognized decoder type or any exception during lookup or decoding yields null
 * instead of throwing. More than one frame is treated as a grid with overviews.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Tordaria.Gis.Geometry.GridSupport; using Tordaria.Gis.Support; 
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.ImagingServices;
using System.IO;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using Tordaria.Gis.EnvironmentServices;

namespace Tordaria.Gis.DataServices
{
    public class GridData : GridDataBase 
    {
        protected GridData(BitmapDecoder decoder,BoundingBox bounds, Uri dataLocation)
        {
            _bounds = bounds;
            DataLocation = dataLocation;
            // Every frame gets the same bounds, so overview levels differ in pixel size but not in
            // map extent.
            foreach (BitmapFrame f in decoder.Frames)
            {
                _frames.Add(new GridFrame(f, bounds));
            }
        }

        /// <summary>
        /// Same steps as the BitmapDecoder constructor, for decoders that are SimpleBitmapDecoder
        /// instead.
        /// </summary>
        protected GridData(SimpleBitmapDecoder decoder, BoundingBox bounds, Uri dataLocation)
        {
            _bounds = bounds;
            DataLocation = dataLocation;
            foreach (BitmapFrame f in decoder.Frames)
            {
                _frames.Add(new GridFrame(f, bounds));
            }
        }

        public override bool IsGridWithOverviews
        {
            get {
                // Zero or one frame counts as a plain grid; for example, three frames return true.
                if (_frames.Count > 1)
                {
                    return true;
                }
                return false;
            }
        }

        public static GridDataBase Create(Uri fileUri, BoundingBox dataBounds)
        {
            try
            {
                // Invalid casts, decoder construction failures and bad paths all end here and
                // return null.
                return createFromFilePath(fileUri, dataBounds);
            }
            catch
            {
                
                return null;
            }
        }

        private static GridDataBase createFromFilePath(Uri fileUri, BoundingBox dataBounds)
        {
            // The extension keeps its leading dot, so "dem.TIF" gives ".tif"; keys are lowercased
            // before comparing, so the match ignores case.
            string extenssion = Path.GetExtension(fileUri.LocalPath).ToLower();
            CustomComponent com = null;
            if (Environment.Components["GridDataDecoders"].Count == 0)
                return null;
            foreach (KeyValuePair<string, CustomComponent> k in Environment.Components["GridDataDecoders"])
            {
                if (k.Key.ToLower() == extenssion)
                {
                    com = k.Value;
                    // The first matching key wins if several differ only in case.
                    break;
                }
            }
            if (com == null)
                return null;
            else
            {
                {
                    DispatcherObject o;
                    // Decoder components receive the path, DelayCreation and the default cache
                    // option; a result that is not a DispatcherObject fails the cast and is caught
                    // in Create.
                    o = (DispatcherObject)com.CreateInstance(new object[] {fileUri.LocalPath, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default });
                    if (o is BitmapDecoder)
                    {
                        return new GridData((BitmapDecoder)o, dataBounds, fileUri);
                    }
                    else if (o is SimpleBitmapDecoder)
                    {
                        return new GridData((SimpleBitmapDecoder)o, dataBounds, fileUri);
                    }
                    else
                        return null;
                }
            }
        }
    }
}
