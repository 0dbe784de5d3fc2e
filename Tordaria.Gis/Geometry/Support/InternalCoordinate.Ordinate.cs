using System;
namespace Tordaria.Gis.Geometry.Support
{
    public unsafe partial class InternalCoordinate
    {
        private double get_Ordinate(coordOrder order)
        {
            // A 2D list has no Z slot: its Z reads as 0.
            if (_parent.dimension == Dimension.dim2D && order == coordOrder.z)
                return 0.0d;
            fixed (byte* p = &_parent._buffer[_parent.beginOfCoords])
            {
                double* _p = (double*)p;
                _p += (int)_parent.dimension * _index + (int)order;
                return *_p;
            }
        }
    }
}
