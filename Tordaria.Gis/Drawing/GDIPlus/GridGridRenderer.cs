/*
 * Draws raster `Grid` geometries onto the map's GDI+ output. `prepareTransforms` fetches a reverse
 * transform and a forward transform from the map's cache. `renderGrid` uses the reverse one to
 * carry display boxes into grid coordinates and the forward one to bring grid extents back. When
 * both coordinate systems match in parameters, the visible extent is copied once and stretched
 * into place. Otherwise the output is walked in small pixel tiles, and each tile's grid patch is
 * translated, scaled and rotated onto the graphics. Pixel data is copied from WPF `BitmapSource`
 * frames into GDI+ bitmaps, with the palette converted once per render.
 */
using System;
using System.Drawing;
using Tordaria.Gis.Geometry;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.GridSupport;
using System.Drawing.Imaging;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.RenderingServices.PlanarBase;
using PixelFormatGDI = System.Drawing.Imaging.PixelFormat;
using PixelFormatWPF = System.Windows.Media.PixelFormat;
using PixelFormats = System.Windows.Media.PixelFormats;
using GridUtils = Tordaria.Gis.Geometry.Utils.GridMath;
using Vector = Tordaria.Gis.Geometry.Support.Vector;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    public class GridGridRenderer : GridMapRenderer
    {
        public GridGridRenderer():base()
        {
        }


        public GridGridRenderer(MemGridMap map, RenderStyle s)
            : base (map, s)
        {
        }

        public override void RenderGeometry(GeometryBase geometry)
        {
            if (!geometry.Valid)
                return;
            renderGrid((Grid)geometry);
        }

        /// <summary>
        /// Set by `renderGrid` before any `extractFrameDataByExtent` call that uses it, and only
        /// for frames carrying a `BitmapPalette`.
        /// </summary>
        private ColorPalette _outPal;
        protected virtual void renderGrid(Grid g)
        {

            // Ground metres covered by one output pixel, for example 0.0254 / 96 dpi * 10000 scale
            // ≈ 2.65 m. The frame is then picked by `GridUtils` for that pixel size.
            double renderPixelSizeMeters = MapPaperUnits.inch.MetersPerUnit
                                                / (1.0 * _map.Resolution)
                                                * _map.Scale;

            GridFrame frame = GridUtils.SelectGridFrameByPixelSize(g, renderPixelSizeMeters,
                (ProjectedCoordinateSystem)this._forwardTransform.Source);

            var pf = resolvePixelFormat(frame.PixelFormat);

            if (frame.Palette != null)
            {
                if (frame.Palette is System.Windows.Media.Imaging.BitmapPalette)
                    _outPal = preparePalette((System.Windows.Media.Imaging.BitmapPalette)frame.Palette);
            }
            // Carries the map extent into grid coordinates, turns it into a frame extent, then
            // takes it back to display coordinates. Its corners become the pixel positions
            // `uprLeft` and `lwRight`.
            var rect = GridFrameExtent.Create(frame, _reverseTransform.TransformBox(_map.ProjectionExtent));
            var dsptBounds = _forwardTransform.TransformBox(rect.Bounds);
            DisplayTransformMatrix mtx = ((MemGridMap)_map).RenderTransform;
            //Draw grid
            System.Drawing.Point uprLeft = mtx.ProjectionToMap(dsptBounds.Left, dsptBounds.Top);
            System.Drawing.Point lwRight = mtx.ProjectionToMap(dsptBounds.Right, dsptBounds.Bottom);

            // Storage units and axis orientation are ignored in this comparison. When the rest
            // matches, no reprojection is needed and one stretched draw covers the whole extent.
            if (_forwardTransform.Source.EqualParams(_forwardTransform.Target, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
            {
                Bitmap gridData = extractFrameDataByExtent(frame, rect, pf);
                Rectangle destRect = new Rectangle(uprLeft.X, uprLeft.Y, lwRight.X - uprLeft.X, lwRight.Y - uprLeft.Y);
                _outGraphic.DrawImage(gridData, destRect);
                gridData.Dispose();
            }
            else
            {
                int tileMapSize;
                // Tiles are 40 output pixels; any other paper unit throws before drawing starts.
                if (_map.DisplayPaperUnits == MapPaperUnits.px)
                    tileMapSize = 40;
                else
                    throw new NotSupportedException("only pixel paper units are supported");

                // The step is 38, so neighbouring tiles overlap by 2 pixels. Both loops run one
                // tile past the lower-right corner so the edges are covered.
                for (int d_y = uprLeft.Y; d_y <= lwRight.Y + tileMapSize; d_y = d_y + tileMapSize - 2)
                    for (int d_x = uprLeft.X; d_x <= lwRight.X + tileMapSize; d_x = d_x + tileMapSize - 2)
                    {
                        var prj_1 = mtx.MapToProjection(d_x, d_y);
                        var prj_2 = mtx.MapToProjection(d_x + tileMapSize, d_y + tileMapSize);

                        rect = GridFrameExtent.Create(frame,
                               this._reverseTransform.TransformBox(new BoundingBox(prj_1.X, prj_1.Y, prj_2.X, prj_2.Y)));

                        // A tile with no grid extent is skipped.
                        if (rect != null)
                        {
                            // Three corners of the grid patch are projected: top-left, top-right
                            // and bottom-right. The top edge gives the rotation angle, and the two
                            // edges give the pixel lengths used for scaling.
                            var gridPointDisp = _forwardTransform.Transform(
                                        new PointD(rect.Bounds.Left, rect.Bounds.Top));
                            var gridPointPx = _forwardTransform.Transform(
                                        new PointD(rect.Bounds.Right, rect.Bounds.Top));
                            var gridPointPy = _forwardTransform.Transform(
                                        new PointD(rect.Bounds.Right, rect.Bounds.Bottom));
                            var imgx = new Vector(gridPointPx.X - gridPointDisp.X, gridPointPx.Y - gridPointDisp.Y, 0);
                            float angle = GridUtils.GetVectorCcwAngle(imgx);

                            float rotAngle = angle;
                            var d_pnt = mtx.ProjectionToMap((float)gridPointDisp.X, (float)gridPointDisp.Y);

                            var px = mtx.ProjectionToMap((float)gridPointPx.X, (float)gridPointPx.Y);
                            var py = mtx.ProjectionToMap((float)gridPointPy.X, (float)gridPointPy.Y);

                            // The scale is the drawn edge length in output pixels over the patch
                            // size in grid cells. Tiles where either scale is not positive are
                            // skipped.
                            float scaleX = GridUtils.GetScaleByVectorAndSize(new Vector(px.X - d_pnt.X, px.Y - d_pnt.Y, 0), rect.GridPlaneBounds.Width);
                            float scaleY = GridUtils.GetScaleByVectorAndSize(new Vector(py.X - px.X, py.Y - px.Y, 0), rect.GridPlaneBounds.Height);
                            if (scaleX > 0 & scaleY > 0)
                            {
                                // The transform is reset first so each tile's translate, scale and
                                // rotate do not stack on the previous tile's. The patch is then
                                // drawn at the transformed origin.
                                _outGraphic.ResetTransform();
                                _outGraphic.TranslateTransform(d_pnt.X, d_pnt.Y);

                                _outGraphic.ScaleTransform(scaleX, scaleY);
                                _outGraphic.RotateTransform(rotAngle);

                                Bitmap gridData = extractFrameDataByExtent(frame, rect, pf);
                                _outGraphic.DrawImage(gridData, new System.Drawing.Point(0, 0));
                                gridData.Dispose();
                            }
                        }
                    }
            }
        }

        public override DomainGeometryType RendererGeometryDomain
        {
            get { return DomainGeometryType.Grid; }
        }

        public override bool IsRenderable(GeometryBase geometry)
        {
            if (geometry is Grid)
                return true;
            return false;
        }

        protected override RenderStyle renderStyle
        {
            get
            {
                return Style;
            }
            set
            {
                Style = value;
            }
        }

        public new RenderStyle Style
        {
            get
            {
                return this._style;
            }
            set
            {
                if (value == null)
                    throw new ArgumentException("invalid null style", "style");
                this._style = value;
            }
        }

        /// <summary>
        /// Builds a bitmap exactly the size of the extent's grid-plane rectangle and fills it from
        /// the frame's pixels. The caller disposes the result.
        /// </summary>
        protected Bitmap extractFrameDataByExtent(GridFrame f, GridFrameExtent gfe, PixelFormatGDI p)
        {
            Bitmap frm;
            BitmapData detailData;

            var gridBounds = gfe.GridPlaneBounds;

            frm = new Bitmap(gridBounds.Width, gfe.GridPlaneBounds.Height, p);

            // The palette is assigned before the bits are locked and copied.
            if (f.Palette != null)
                if (f.Palette is System.Windows.Media.Imaging.BitmapPalette)
                    frm.Palette = _outPal;
            detailData = frm.LockBits(new Rectangle(0, 0, frm.Width, frm.Height),
                              System.Drawing.Imaging.ImageLockMode.WriteOnly, p);
            // The buffer size is stride times height, which includes any row padding GDI+ adds.
            int arrSize = detailData.Stride * detailData.Height;
            BitmapSource src = (BitmapSource)f.Data;
            // GDI+ 24-bit buffers are laid out B,G,R.
            if (f.PixelFormat == PixelFormats.Rgb24)
                src = new FormatConvertedBitmap(src, PixelFormats.Bgr24, null, 0);
            src.CopyPixels(gfe.GridPlaneBounds, detailData.Scan0, arrSize, detailData.Stride);
            frm.UnlockBits(detailData);

            return frm;
        }

        /// <summary>
        /// Only `Indexed8` and `Rgb24` map to GDI+ formats. Formats whose bit depth is not a
        /// multiple of 8 throw `ArgumentException`; other formats throw
        /// `InvalidOperationException`.
        /// </summary>
        protected PixelFormatGDI resolvePixelFormat(PixelFormatWPF inputPf)
        {
            PixelFormatGDI retFormat = new PixelFormatGDI();

            if (inputPf.BitsPerPixel % 8 != 0)
                throw new ArgumentException("sorry, unsupported pixel format " + inputPf.ToString() + " must be modulo of 8");

            if (inputPf == System.Windows.Media.PixelFormats.Indexed8)
                retFormat = PixelFormatGDI.Format8bppIndexed;
            else if (inputPf == System.Windows.Media.PixelFormats.Rgb24)
                retFormat = PixelFormatGDI.Format24bppRgb;
            else
                throw new InvalidOperationException("unsupported GridFrame PixelFormat" + inputPf.ToString());

            return retFormat;
        }

        /// <summary>
        /// GDI+ `ColorPalette` has no public constructor, so one is taken from a 1x1 8-bit indexed
        /// bitmap. The WPF colours are then copied into it index by index.
        /// </summary>
        private ColorPalette preparePalette(System.Windows.Media.Imaging.BitmapPalette pal)
        {
            Bitmap tmpBmp = new Bitmap(1, 1, PixelFormatGDI.Format8bppIndexed);
            ColorPalette palette = tmpBmp.Palette;
            for (int i = 0; i < pal.Colors.Count; i++)
            {
                System.Windows.Media.Color tmpCol = pal.Colors[i];
                palette.Entries[i] = System.Drawing.Color.FromArgb(tmpCol.A, tmpCol.R, tmpCol.G, tmpCol.B);
            }
            return palette;
        }

        /// <summary>
        /// Nothing happens until both the map and the spatial field metadata are set.
        /// </summary>
        protected override void prepareTransforms()
        {
            if (this._map != null && this._spatialFieldMetadata != null)
            {
                this._reverseTransform = _map.SRSTransformCache.GetTransform(
                                this._spatialFieldMetadata.SRS, true);

                // The forward transform is the inverse of the reverse one when it can be inverted.
                // Otherwise the cache is asked again with the flag set to false.
                if (_reverseTransform.IsInversible)
                    this._forwardTransform = this._reverseTransform.Inverse();
                else
                    this._forwardTransform = _map.SRSTransformCache.GetTransform(
                                                this._spatialFieldMetadata.SRS, false);
            }
        }
    }
}
