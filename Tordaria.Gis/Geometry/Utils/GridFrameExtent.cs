/*
 * Maps an area of interest onto a grid frame. Create first rejects an area that does not overlap
 * the frame's world bounds. The protected constructor then clips the area to the frame, converts
 * it to an integer cell rectangle whose rows count down from the top, and rebuilds world bounds
 * snapped to those cell edges. Create returns null when the resulting cell rectangle is empty.
 */
using System.Windows;

using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.Utils
{
    public class GridFrameExtent
    {
        protected BoundingBox _bounds;
        protected Int32Rect _gridPlaneBounds;

        protected GridFrameExtent(GridSupport.GridFrame grFrame, BoundingBox aoiBounds)
        {
            if (aoiBounds.Left < grFrame.Bounds.Left)
                aoiBounds.Left = grFrame.Bounds.Left;
            if (aoiBounds.Bottom < grFrame.Bounds.Bottom)
                aoiBounds.Bottom = grFrame.Bounds.Bottom;
            if (aoiBounds.Right > grFrame.Bounds.Right)
                aoiBounds.Right = grFrame.Bounds.Right;
            if (aoiBounds.Top > grFrame.Bounds.Top)
                aoiBounds.Top = grFrame.Bounds.Top;

            // dw and dh are the world size of one cell; for example, bounds 100 wide over 50
            // columns give dw = 2.
            double dw = grFrame.Bounds.Width / (grFrame.Width * 1.0);
            double dh = grFrame.Bounds.Height / (grFrame.Height * 1.0);
            _gridPlaneBounds = new Int32Rect();
            _gridPlaneBounds.X = (int)((aoiBounds.Left - grFrame.Bounds.Left) / dw);
            // The top edge becomes the row count minus the cells above Bottom; for example, Height
            // 50, dh 2 and Top 80 above Bottom give Y = 50 - 40 = 10.
            _gridPlaneBounds.Y = grFrame.Height - (int)((aoiBounds.Top - grFrame.Bounds.Bottom) / dh);
            _gridPlaneBounds.Width = (int)((aoiBounds.Right - grFrame.Bounds.Left) / dw) - _gridPlaneBounds.X;
            _gridPlaneBounds.Height = grFrame.Height - (int)((aoiBounds.Bottom - grFrame.Bounds.Bottom) / dh) - _gridPlaneBounds.Y;
            // The world bounds are rebuilt from truncated cell indices, so they sit on cell edges
            // and can be smaller than the clipped area.
            _bounds = new BoundingBox();
            _bounds.Left = grFrame.Bounds.Left + _gridPlaneBounds.X * dw;
            _bounds.Right = grFrame.Bounds.Left + (_gridPlaneBounds.X + _gridPlaneBounds.Width) * dw;
            _bounds.Top = grFrame.Bounds.Bottom + (grFrame.Height - _gridPlaneBounds.Y) * dh;
            _bounds.Bottom = grFrame.Bounds.Bottom + (grFrame.Height - (_gridPlaneBounds.Y + _gridPlaneBounds.Height)) * dh;
        }

        public BoundingBox Bounds
        {
            get
            {
                return _bounds;
            }
        }

        public Int32Rect GridPlaneBounds
        {
            get
            {
                return _gridPlaneBounds;
            }
        }

        public static GridFrameExtent Create(GridSupport.GridFrame grFrame, BoundingBox aoiBounds)
        {
            // An area that only touches the frame's edge counts as missing it and gets null.
            if (grFrame.Bounds.Left >= aoiBounds.Right || grFrame.Bounds.Bottom >= aoiBounds.Top ||
                aoiBounds.Left >= grFrame.Bounds.Right || aoiBounds.Bottom >= grFrame.Bounds.Top)
                return null;

            var frameExt = new GridFrameExtent(grFrame, aoiBounds);

            // Truncation leaves zero width or height for a sliver inside a single cell, and that
            // case also returns null.
            if (frameExt.GridPlaneBounds.Height > 0 && frameExt.GridPlaneBounds.Width > 0)
                return frameExt;
            else
                return null;
        }
    }
}
