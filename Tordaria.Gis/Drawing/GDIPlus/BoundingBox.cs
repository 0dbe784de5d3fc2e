/*
 * Stores a rectangle's four edges for any comparable type in an array indexed by BoundingBoxEdge
 * values. The constructor rejects boxes unless left is below right and bottom is below top, and
 * the named properties and indexer all read the same slots.
 */
using System;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    /// <summary>
    /// Each value is the slot index of that edge in _drawBbox; the largest, 8 for bottom, is why
    /// the array has nine entries.
    /// </summary>
    public enum BoundingBoxEdge
    {
        left = 2,
        bottom = 8,
        right = 1,
        top = 4
    };

    public class BoundingBox<T> where T : IComparable<T>
    {
        /// <summary>
        /// Slots 2, 8, 1 and 4 hold left, bottom, right and top; slots 0, 3, 5, 6 and 7 are never
        /// written.
        /// </summary>
        protected T[] _drawBbox = new T[9];

        public BoundingBox(T worldLeft, T worldBottom, T worldRight, T worldTop)
        {
            if (!this.isValid(worldLeft, worldBottom, worldRight, worldTop))
                throw new ArgumentException("invalid bbox values", "left, right, top, bottom");
            this._drawBbox[(int)BoundingBoxEdge.left] = worldLeft;
            this._drawBbox[(int)BoundingBoxEdge.bottom] = worldBottom;
            this._drawBbox[(int)BoundingBoxEdge.right] = worldRight;
            this._drawBbox[(int)BoundingBoxEdge.top] = worldTop;
        }

        public T left
        {
            get
            {
                return this._drawBbox[(int)BoundingBoxEdge.left];
            }
            set
            {
                this._drawBbox[(int)BoundingBoxEdge.left] = value;
            }
        }

        public T bottom
        {
            get
            {
                return this._drawBbox[(int)BoundingBoxEdge.bottom];
            }
            set
            {
                this._drawBbox[(int)BoundingBoxEdge.bottom] = value;
            }
        }

        public T right
        {
            get
            {
                return this._drawBbox[(int)BoundingBoxEdge.right];
            }
            set
            {
                this._drawBbox[(int)BoundingBoxEdge.right] = value;
            }
        }

        public T top
        {
            get
            {
                return this._drawBbox[(int)BoundingBoxEdge.top];
            }
            set
            {
                this._drawBbox[(int)BoundingBoxEdge.top] = value;
            }
        }

        public T this[BoundingBoxEdge name]
        {
            get
            {
                return this._drawBbox[(int)name];
            }
        }

        protected bool isValid(T left, T bottom, T right, T top)
        {
            // Both comparisons are strict: left 0 with right 0 fails because CompareTo returns 0.
            if (left.CompareTo(right) >= 0 || bottom.CompareTo(top) >= 0)
                return false;

            return true;
        }
    }
}
