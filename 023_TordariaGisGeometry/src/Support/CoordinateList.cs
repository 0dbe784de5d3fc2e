/*
 * Stores coordinates as raw doubles packed in a byte buffer, each coordinate taking 8 bytes times
 * the numeric value of its Dimension, starting at byte offset beginOfCoords. Values are read and
 * written through InternalCoordinate cursors, which compute a double offset from their index and
 * write straight into the buffer. Indexed access caches one cursor per position, the enumerator
 * reuses a single cursor, and ToArray copies or converts the packed data into a buffer of a chosen
 * dimension.
 */
using System;
using System.Collections.Generic;

namespace Tordaria.Gis.Geometry.Support
{
  /// <summary>
  /// Summary description for CoordinateList
  /// </summary>
public class CoordinateList : IList<ICoordinate>
  {
    protected bool _isEmpty = false;
    protected Dimension _dimension;
    protected int _numCoords;
    /// <summary>
    /// Single cursor shared by every enumeration; GetEnumerator moves it instead of creating new
    /// ones.
    /// </summary>
    private InternalCoordinate _currentPoint;
    /// <summary>
    /// Lazily filled cache of one cursor per index, sized to the coordinate count.
    /// </summary>
    private InternalCoordinate[] _internalCoords;
    protected internal int coordSize;
    /// <summary>
    /// Packed doubles; may be an array owned by the caller when built with the byte-array
    /// constructor.
    /// </summary>
    protected internal byte[] _buffer;
    protected internal const int sizeOfDouble = 8;
    protected internal int beginOfCoords;

    #region constructors
    public CoordinateList(int NumCoords, Dimension dim)
    {
      // New zeroed buffer of NumCoords coordinates, so all ordinates start at 0.
      coordSize = sizeOfDouble * (int)dim;
      byte[] buffer = new byte[NumCoords * coordSize];
      _buffer = buffer;
      _dimension = dim;
      _numCoords = NumCoords;
      _currentPoint = new InternalCoordinate(this, 0);
      _isEmpty = false;
      initInternalCoords();
    }

    public CoordinateList(Dimension dim, params double[] dCoords)
    {
      coordSize = sizeOfDouble * (int)dim;
      int size = dCoords.Length * sizeOfDouble;

      // Integer division: with three doubles per coordinate, 7 values make 2 coordinates and the
      // seventh is copied but never addressed.
      _numCoords = dCoords.Length / (int)dim;

      byte[] buffer = new byte[size];
      // BlockCopy works on bytes, so size counts 8 bytes per double.
      Buffer.BlockCopy(dCoords, 0, buffer, 0, size);
      _buffer = buffer;
      _dimension = dim;
      _currentPoint = new InternalCoordinate(this, 0);
      _isEmpty = false;
      initInternalCoords();
    }

    public CoordinateList(ref byte[] vData, int BeginOfCoords, int NumCoords, Dimension dim)
    {
      coordSize = sizeOfDouble * (int)dim;
      // The buffer must hold every coordinate after the offset: two coordinates of 16 bytes
      // starting at byte 4 need at least 36 bytes.
      if (vData.Length < (coordSize * NumCoords + BeginOfCoords))
        throw (new System.ArgumentException("supplied array is to small for defined coordlist"));

      // The caller's array is kept, not copied, so writes through cursors change it and later
      // changes by the caller show here.
      _buffer = vData;
      beginOfCoords = BeginOfCoords;
      _dimension = dim;
      _numCoords = NumCoords;
      _currentPoint = new InternalCoordinate(this, 0);
      _isEmpty = false;
      initInternalCoords();
    } 
    #endregion

    #region properties
    /// <summary>
    /// Get if emptiness
    /// </summary>
    public bool isEmpty
    {
      get
      {
        return _isEmpty;
      }
    }
    #endregion

    #region methods
    private void initInternalCoords()
    {
      _internalCoords = new InternalCoordinate[_numCoords];
    } 
    #endregion

    #region IList
    /// <summary>
    /// Provides an enumerator for iterating through the CoordinateList
    /// </summary>
    /// <returns>enumerator of ICoordinate</returns>
    public IEnumerator<ICoordinate> GetEnumerator()
    {
      for (int i = 0; i < _numCoords; i++)
      {
        // Each yielded item is the same object moved to the next index, so a caller that keeps a
        // reference sees it change on the next step.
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
    }

    public int IndexOf(ICoordinate Point)
    {
      return -1;
    }

    public void Clear()
    {
    }
    public void Insert(int Index, ICoordinate oGeom)
    {
    }

    public bool Remove(ICoordinate oGeom)
    {
      return false;
    }

    public void RemoveAt(int Index)
    {
    }

    public ICoordinate this[int i]
    {
      get
      {
        if ((i < 0) || (i >= _numCoords))
          throw (new ArgumentOutOfRangeException("", "index"));
        // Creates the cursor on first access and caches it, so repeated reads of one index return
        // the same object.
        if (null == _internalCoords[i])
          return (_internalCoords[i] = new InternalCoordinate(this, i));
        return _internalCoords[i];
      }
      set
      {
      }
    }

    public InternalCoordinate startPoint
    {
      get
      {
        // No range check: a list with no coordinates fails on the empty cache array.
        if (null == _internalCoords[0])
          return (_internalCoords[0] = new InternalCoordinate(this, 0));
        return _internalCoords[0];
      }
    }

    public InternalCoordinate endPoint
    {
      get
      {
        int i = _numCoords - 1;
        if (null == _internalCoords[i])
          return (_internalCoords[i] = new InternalCoordinate(this, i));
        return _internalCoords[i];
      }
    }

    public bool Contains(ICoordinate Point)
    {
      for (int i = 0; i < _numCoords; i++)
      {
        // Passes the list's own dimension as the comparison mode of Point's Equals.
        if (Point.Equals(this[i], dimension))
        {
          return true;
        }
      }
      return false;
    }

    public void CopyTo(ICoordinate[] Points, int Index)
    {
    }

    public int Count
    {
      get
      {
        return _numCoords;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return true;
      }
    }
    #endregion

    #region CoordinateList special
    public Dimension dimension
    {
      get
      {
        return _dimension;
      }
    }

    public byte[] getBuffer()
    {
      return _buffer;
    }

    public int position
    {
      get
      {
        return beginOfCoords;
      }
    }

    public byte[] ToArray(Dimension destDimension)
    {
      byte[] buffer;
      if (destDimension != dimension)
      {
        // Any target other than dim3D goes to the 2D conversion; going to 3D fills Z with 0.
        if (destDimension == Dimension.dim3D)
        {
          buffer = convert_2Dto3D(0);
        }
        else
        {
          buffer = convert_3Dto2D();
        }
      }
      else
      {
        // The internal buffer is returned directly only when it starts at offset 0 and holds
        // exactly these coordinates; then the result is shared, not a copy.
        if ((beginOfCoords > 0) || (_buffer.Length != coordSize * _numCoords))
        {
          buffer = new byte[_numCoords * sizeOfDouble * (int)dimension];
          Buffer.BlockCopy(_buffer, beginOfCoords, buffer, 0, _numCoords * sizeOfDouble * (int)dimension);
        }
        else
        {
          buffer = _buffer;
        }
      }
      return buffer;
    }

    private unsafe byte[] convert_3Dto2D()
    {
      byte[] newBuffer = new byte[_numCoords * 2 * sizeOfDouble];

      // Pinning element 0 of the new buffer requires at least one coordinate.
      fixed (byte* _dataValue = &this._buffer[this.beginOfCoords], ptrOutput = &newBuffer[0])
      {
        int i = 0;
        double* _data = (double*)_dataValue;
        double* ptr = (double*)ptrOutput;
        while (i++ < _numCoords)
        {
          *ptr++ = *_data++;
          *ptr++ = *_data++;
          // Skips the source Z so the read pointer lands on the next coordinate's X.
          _data++;
        }
      }
      return newBuffer;
    }

    private unsafe byte[] convert_2Dto3D(double Z)
    {
      byte[] newBuffer = new byte[_numCoords * 3 * sizeOfDouble];

      fixed (byte* _dataValue = &this._buffer[this.beginOfCoords], ptrOutput = &newBuffer[0])
      {
        int i = 0;
        double* _data = (double*)_dataValue;
        double* ptr = (double*)ptrOutput;
        while (i++ < _numCoords)
        {
          *ptr++ = *_data++;
          *ptr++ = *_data++;
          *ptr++ = Z;

        }
      }
      return newBuffer;
    }
    #endregion
  }

  /// <summary>
  /// writeable "cursor" for CoordinateList
  /// </summary>
  public partial class InternalCoordinate : Coordinate
  {
    private CoordinateList _parent;
    private int _index;

    internal InternalCoordinate(CoordinateList oParent, int Index)
    {
      _parent = oParent;
      _index = Index;
    }

    /// <summary>
    /// get/set internal index
    /// </summary>
    public int index
    {
      get
      {
        return _index;
      }
      set
      {
        // The cursor may be moved only within the parent's current Count.
        if (value < 0 || value >= this._parent.Count)
          throw new IndexOutOfRangeException("index out of range");
        _index = value;
      }
    }

    private enum coordOrder
    {
      x, y, z
    }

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

    private unsafe void set_Ordinate(double value, coordOrder order)
    {
      // Only Z on a 2D list is rejected; X and Y are accepted for any dimension.
      if (_parent.dimension == Dimension.dim2D && order == coordOrder.z)
        throw (new System.ArgumentException("cannot update 2d coord list with 3d point", "order"));

      fixed (byte* _dataValue = &this._parent._buffer[this._parent.beginOfCoords])
      {
        double* _data = (double*)_dataValue;
        // Offset in doubles: with three doubles per coordinate, index 2 and Y give 3 * 2 + 1 = 7,
        // which is byte 56 after beginOfCoords.
        _data += (int)_parent.dimension * this._index + (int)order;
        *_data = value;
      }
    }
  }
}
