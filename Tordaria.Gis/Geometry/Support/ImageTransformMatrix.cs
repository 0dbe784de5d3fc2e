/*
 * Keeps a transform as 16 doubles, using the first nine as a 3x3 matrix with linear terms at 0, 1,
 * 3, 4 and translation at 6 and 7. Setters overwrite single entries rather than composing
 * transforms, and ToArray hands out the backing array itself.
 */
using System;

namespace Tordaria.Gis.Geometry.Support
{
  public class ImageTransformMatrix
  {
    private double[] _matrixArray = new double[16];

    /// <summary>
    /// create identity matrix
    /// </summary>
    public ImageTransformMatrix()
    {
      // Identity in the first nine slots; slots 9 to 15 remain 0.
      _matrixArray[0] = 1;
      _matrixArray[1] = 0;
      _matrixArray[2] = 0;
      _matrixArray[3] = 0;
      _matrixArray[4] = 1;
      _matrixArray[5] = 0;
      _matrixArray[6] = 0;
      _matrixArray[7] = 0;
      _matrixArray[8] = 1;
    }

    /// <summary>
    /// 3x2 2D image matrix
    /// </summary>
    /// <param name="m11"></param>
    /// <param name="m12"></param>
    /// <param name="m21"></param>
    /// <param name="m22"></param>
    /// <param name="dx"></param>
    /// <param name="dy"></param>
    public ImageTransformMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
      : this()
    {
      _matrixArray[0] = m11;
      _matrixArray[1] = m12;

      _matrixArray[3] = m21;
      _matrixArray[4] = m22;

      _matrixArray[6] = dx;
      _matrixArray[7] = dy;
    }

    public ImageTransformMatrix(double[] src):this()
    {
      if (src.Length != 16)
      {
        throw new ArgumentException("input array must be 16 doubles");
      }
      // this() has already filled a fresh identity array, which is dropped; the caller's array is
      // used as is, so later changes on either side are shared.
      _matrixArray = src;
    }

    public double offsetX
    {
      get
      {
        return _matrixArray[6];
      }
    }

    public double offsetY
    {
      get
      {
        return _matrixArray[7];
      }
    }

    #region implementation
    public void translate(double offsetX, double offsetY)
    {
      // Replaces the offsets instead of adding to them: translate(3, 4) after translate(1, 1)
      // leaves offsets (3, 4).
      _matrixArray[6] = offsetX;
      _matrixArray[7] = offsetY;
    }

    public void scale(float scaleX, float scaleY)
    {
      _matrixArray[0] = scaleX;
      _matrixArray[4] = scaleY;
    }

    public void scale(double scaleX, double scaleY)
    {
      _matrixArray[0] = scaleX;
      _matrixArray[4] = scaleY;
    }

    public void rotate(float angle)
    {
    }
    #endregion //implementation

    public double[] ToArray()
    {
      return _matrixArray;
    }
  }

}
