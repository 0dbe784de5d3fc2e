/*
 * A coordinate view over one entry of a CoordinateList. It keeps no values of its own; it reads
 * and writes the ordinates in the parent's byte buffer at its index, so changes show in the list
 * at once.
 */
using System;
namespace Tordaria.Gis.Geometry.Support
{
 
    public unsafe partial class InternalCoordinate : Coordinate
    {
        private CoordinateList _parent;
        private int _index;

        /// <summary>
        /// The index is not range-checked here, only in the index setter.
        /// </summary>
        internal InternalCoordinate(CoordinateList oParent, int Index)
        {
            _parent = oParent;
            _index = Index;
        }
        public int index
        { 
            get { return _index; }
            set
            {
                if (value< 0 || value>=_parent.Count)
                    throw new System.IndexOutOfRangeException("index out of range");
                _index = value;
            }
        }

        private enum coordOrder { x = 0,y=1,z=2};
        public override double X
        {
            get
            {
                return get_Ordinate(coordOrder.x);
            }
            set
            {
                set_Ordinate(value, coordOrder.x);
            }
        }
        public override double Y
        {
            get
            {
                return get_Ordinate(coordOrder.y);
            }
            set
            {
                set_Ordinate(value, coordOrder.y);
            }

        }
        public override double Z
        {
            get
            {
                return get_Ordinate(coordOrder.z);
            }
            set
            {
                set_Ordinate(value, coordOrder.z);
            }
        }
        /// <summary>
        /// lon and lat are aliases that read and write the same slots as X and Y.
        /// </summary>
        public override double lon
        {
            get
            {
                return get_Ordinate(coordOrder.x);
            }
            set
            {
                set_Ordinate(value, coordOrder.x);
            }
        }
        public override double lat
        {
            get
            {
                return get_Ordinate(coordOrder.y);
            }
            set
            {
                set_Ordinate(value, coordOrder.y);
            }

        }
        private void set_Ordinate(double value, coordOrder order)
        {
            // A 2D list stores no Z slot, so writing Z at this offset would land in the next
            // coordinate's X.
            if (_parent.dimension == Dimension.dim2D && order == coordOrder.z)
                throw new System.ArgumentException("cannot update 2d coord list with 3d point", "order");
            // fixed pins the buffer while the raw pointer is in use; beginOfCoords is a byte
            // offset to the first ordinate.
            fixed (byte* p = &_parent._buffer[_parent.beginOfCoords])
            {
                double* _p = (double*)p;
                // The offset is in doubles: in a 3D list, index 2 and Y give 3*2+1 = 7 doubles,
                // which is 56 bytes after beginOfCoords.
                _p += (int)_parent.dimension * _index + (int)order;
                *_p = value;
            }
        }
    }
}
