/*
 * A fixed-length list of 2D or 3D coordinates kept as raw bytes, eight per double, either in a
 * buffer it allocates or in a caller's array starting at an offset. Coordinates are read and
 * written through InternalCoordinate objects built from this list and an index. The indexer,
 * startPoint and endPoint cache one object per index, while enumeration and the indexer setter
 * reuse a single shared object. ToArray hands the bytes back in either dimension, and getEnvelope
 * scans all points for their X and Y bounds.
 */
using System;
using System.Collections.Generic;

namespace Tordaria.Gis.Geometry.Support
{
    public class CoordinateList : IList<ICoordinate>
    {
        protected internal const int sizeOfDouble = 0x8;
        // coordlist stores coords as byte array
        protected bool _isEmpty;
        protected Dimension _dimension;
        protected Int32 _numCoords;
        /// <summary>
        /// One coordinate object shared by the enumerator and the indexer setter. A foreach yields
        /// this same object with its index moved at each step, so a reference kept from one step
        /// points at a later coordinate after the next step.
        /// </summary>
        private InternalCoordinate _currentPoint;
        /// <summary>
        /// Per-index cache filled lazily by the indexer, startPoint and endPoint, so repeated
        /// access to one index returns the same object.
        /// </summary>
        private InternalCoordinate[] _internalCoords;
        /// <summary>
        /// Bytes per coordinate: 16 for dim2D and 24 for dim3D.
        /// </summary>
        protected internal int coordSize;
        protected internal byte[] _buffer;
        /// <summary>
        /// Byte offset of the first coordinate in _buffer; it is zero unless the array-wrapping
        /// constructor set it.
        /// </summary>
        protected internal int beginOfCoords;

        /// <summary>
        /// Allocates a zero-filled buffer of NumCoords * coordSize bytes, so every coordinate reads
        /// as 0 until it is written.
        /// </summary>
        public CoordinateList(int NumCoords, Dimension dim)
        {           
            coordSize = sizeOfDouble * (int)dim;
            _buffer = new byte[NumCoords * coordSize];
            _dimension = dim;
            _numCoords = NumCoords;
            this._currentPoint = new InternalCoordinate(this,0);
            _isEmpty = false;
            initInternalCoords();
        }

        public CoordinateList(Dimension dim, params double[] dCoords)
        {
            // The doubles are taken as consecutive X, Y[, Z] groups, so their count must be a
            // multiple of the dimension: six values with dim3D make two coordinates, and seven
            // values throw.
            if (dCoords.Length % (int)dim != 0) throw new ArgumentException("invalid size of input array");
            coordSize = sizeOfDouble * (int)dim;
            int nBufferSize = dCoords.Length * sizeOfDouble;
            _numCoords = dCoords.Length / (int)dim;
            byte[] byBuffer = new byte[nBufferSize];
            // Buffer.BlockCopy copies the raw bytes, so later changes to dCoords do not reach this
            // list.
            Buffer.BlockCopy(dCoords, 0, byBuffer, 0, nBufferSize);
            _buffer = byBuffer;
            _dimension = dim;
            this._currentPoint = new InternalCoordinate(this,0);
            _isEmpty = false;
            initInternalCoords();
        }

        public CoordinateList(byte[] vData, int BeginOfCoords, int NumCoords, Dimension dim)
        {
            coordSize = sizeOfDouble * (int)dim;
            // The array must reach past the last coordinate: three 2D coordinates at offset 5 need
            // at least 5 + 3 * 16 = 53 bytes.
            if (vData.Length < (coordSize * NumCoords + BeginOfCoords)) throw new ArgumentException("supplied array is to small for defined coordlist");
            // The caller's array is kept, not copied, so a write made through either side is
            // visible to the other.
            _buffer = vData;
            beginOfCoords = BeginOfCoords;
            _dimension = dim;
            _numCoords = NumCoords;
            this._currentPoint = new InternalCoordinate(this,0);
            _isEmpty = false;
            initInternalCoords();
        }

        /// <summary>
        /// Forwards to the constructor above; vData is never reassigned, so the ref has no effect
        /// for the caller.
        /// </summary>
        public CoordinateList(ref byte[] vData, int BeginOfCoords, int NumCoords, Dimension dim)
            : this(vData, BeginOfCoords, NumCoords, dim)
        {
        }

        public bool isEmpty
        {
            get { return _isEmpty; }
        }

        #region ICoordList Members

        private void initInternalCoords()
        {
            _internalCoords = new InternalCoordinate[_numCoords];
        }

        /// <summary>
        /// Lazily yields the shared _currentPoint for indices 0 to Count - 1 and repositions it
        /// before each yield, so nested or parallel enumerations over one list move the same
        /// object.
        /// </summary>
        public IEnumerator<ICoordinate> GetEnumerator()
        {
            for (int i=0;i<_numCoords ;i++ ) {
                _currentPoint.index = i;                
                yield return _currentPoint;
            }
        }



        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(ICoordinate oGeom)
        {
            throw new NotFiniteNumberException();
        }

        public int IndexOf(ICoordinate Point)
        {
            throw new NotFiniteNumberException();
        }

        public void Clear()
        {
            throw new NotFiniteNumberException();
        }

        public void Insert(int Index, ICoordinate oGeom)
        {
            throw new NotFiniteNumberException();
        }

        public bool Remove(ICoordinate oGeom)
        {
            throw new NotFiniteNumberException();
        }

        public void RemoveAt(int Index)
        {
            throw new NotFiniteNumberException();
        }

        public ICoordinate this[int i]
        {
            get
            {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException before the
                // cache is touched.
                if (i < 0 || i >= _numCoords) throw new ArgumentOutOfRangeException("", "index");
                if (_internalCoords[i] != null) return _internalCoords[i];
                return _internalCoords[i] = new InternalCoordinate( this, i);
            }
            // Copies X, Y and Z from value into coordinate i instead of keeping value, and in
            // doing so moves the shared _currentPoint that a running foreach is yielding.
            set {
                _currentPoint.index = i;
                _currentPoint.X = value.X; 
                _currentPoint.Y = value.Y; 
                _currentPoint.Z = value.Z; 
            }
        }

        public InternalCoordinate startPoint
        {
            get
            {
                // Throws IndexOutOfRangeException on an empty list, because the cache then has no
                // element 0.
                if (_internalCoords[0] != null) return _internalCoords[0];
                return _internalCoords[0] = new InternalCoordinate(this,0);
            }
        }

        public InternalCoordinate endPoint
        {
            get
            {
                // For an empty list this is -1, and the array access below throws.
                int endIndex = _numCoords - 1;
                if (_internalCoords[endIndex] != null) return _internalCoords[endIndex];
                return _internalCoords[endIndex] = new InternalCoordinate(this, endIndex);
            }
        }

        public bool Contains(ICoordinate Point)
        {
            for (int i = 0; i < _numCoords; i++)
            {
                // Equality is asked of the argument, with this list's dimension passed in; the
                // scan is linear and stops at the first match.
                if (Point.Equals(this[i],this.dimension)) return true;
            }
            return false;
        }

        public void CopyTo(ICoordinate[] Points, int Index)
        {
            throw new NotFiniteNumberException();
        }

        public int Count
        {
            get { return _numCoords; }
        }


        public bool IsReadOnly
        {
            get { return true; }
        }

        #endregion
        public Dimension dimension
        {
            get { return _dimension; }
        }

        /// <summary>
        /// The smallest box (min and max of X and Y) holding every point of the list.
        /// </summary>
        public BoundingBox getEnvelope()
        {
            // The bounds start inverted so that the first point sets them; an empty list returns
            // min at double.MaxValue and max at double.MinValue. Points (1, 5) and (3, 2) give
            // minX 1, minY 2, maxX 3 and maxY 5; Z is ignored.
            double minX = double.MaxValue, minY = double.MaxValue;
            double maxX = double.MinValue, maxY = double.MinValue;
            foreach (ICoordinate c in this)
            {
                minX = Math.Min(minX, c.X);
                minY = Math.Min(minY, c.Y);
                maxX = Math.Max(maxX, c.X);
                maxY = Math.Max(maxY, c.Y);
            }
            return new BoundingBox(minX, minY, maxX, maxY);
        }

        /// <summary>
        /// Returns the backing array itself, including any bytes before position, and not a copy.
        /// </summary>
        public byte[] getBuffer()
        {
            return _buffer;
        }
        public int position{
            get { return beginOfCoords; }
        }

        /// <summary>
        /// returns an new array if the dimension are different else it return the buffer object
        /// </summary>
        /// <param name="destDimension"></param>
        /// <returns></returns>
        public byte[] ToArray(Dimension destDimension)
        {
           // Converting between dimensions always builds a new array, and Z is filled with 0 when
           // going to 3D.
           if (destDimension != dimension) {
              if ( destDimension == Dimension.dim3D)
                 return convert_2Dto3D(0.00);
              else 
                 return convert_3Dto2D();
           }
           else
           {
               // The array itself is returned only when the coordinates start at byte 0 and fill
               // it exactly. With three 2D coordinates at offset 5 in 53 bytes, the 48 coordinate
               // bytes are copied out instead.
               if (beginOfCoords > 0 || _buffer.Length != coordSize * _numCoords) // if the size of our buffer don't match we must copy it
               {
                   byte[] retVal = new byte[_numCoords * (sizeOfDouble * (int)dimension)];
                   Buffer.BlockCopy(_buffer, beginOfCoords, retVal, 0, _numCoords * (sizeOfDouble * (int)dimension));
                   return retVal;
               }
               return  _buffer;
           }
        }

        /// <summary>
        /// Pins both arrays and walks them as doubles, reading three and writing two per
        /// coordinate; an empty list throws when element 0 of the zero-length result is pinned.
        /// </summary>
        private unsafe byte[] convert_3Dto2D() {
            byte[] retVal= new byte[_numCoords * sizeOfDouble * 2];
            int i = 0;
            fixed(byte* pInP=&_buffer [beginOfCoords] , pOutP=&retVal[0]){
                double* pIn = (double*)pInP;
                double* pOut = (double*)pOutP;
                while( i++ < _numCoords) {
                // copy x value
                *pOut++ = *pIn++; 
                // copy y value
                *pOut++ = *pIn++;
                // skip z value from input
                pIn++;
            }
           }
            return retVal;
        }

        /// <summary>
        /// Works like convert_3Dto2D but reads two doubles and writes three per coordinate, the
        /// third being Z.
        /// </summary>
        private unsafe byte[] convert_2Dto3D(double Z)
        {
            byte[] retVal = new byte[_numCoords * sizeOfDouble * 3];
            int i = 0;
            fixed (byte* pInP = &_buffer[beginOfCoords], pOutP = &retVal[0])
            {
                double* pIn = (double*)pInP;
                double* pOut = (double*)pOutP;
                while (i++ < _numCoords)
                {
                    // copy x value
                    *pOut++ = *pIn++;
                    // copy y value
                    *pOut++ = *pIn++;
                    // set z value
                    *pOut++ = Z;
                }
            }
            return retVal;
        }
    }

}
