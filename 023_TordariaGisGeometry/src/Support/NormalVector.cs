namespace Tordaria.Gis.Geometry.Support
{
	/// <summary>
	/// Summary description for NormalVector.
	/// </summary>
	public class NormalVector : IVector
  {
    /// <summary>
    /// Components are stored as given; nothing here normalizes them.
    /// </summary>
    internal double dI = 0;
    internal double dJ = 0;
    internal double dK = 0;

    /// <summary>
    /// Constructor
    /// </summary>
    internal NormalVector()
    {
    }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="I">Magnitude along x</param>
    /// <param name="J">Magnitude along y</param>
    /// <param name="K">Magnitude along z</param>
    public NormalVector(double I, double J, double K)
    {
      dI = I;
      dJ = J;
      dK = K;
    }

    /// <summary>
    /// Construct normal vector from value BLOB
    /// </summary>
    /// <param name="vData">Value BLOB buffer</param>
    /// <param name="BeginOfCoords">Start of CoordinateList</param>
    public unsafe NormalVector(ref byte[] vData, int BeginOfCoords)
    {
      // Reads three doubles (24 bytes) from BeginOfCoords in machine byte order. vData must hold
      // at least BeginOfCoords + 24 bytes.
      fixed (byte* First = &vData[BeginOfCoords])
      {
        double* ptr = (double*)First;
        dI = *ptr++;
        dJ = *ptr++;
        dK = *ptr;
      }
    }

    public double I
    {
      get
      {
        return dI;
      }
      set
      {
        dI = value;
      }
    }

    public double J
    {
      get
      {
        return dJ;
      }
      set
      {
        dJ = value;
      }
    }

    public double K
    {
      get
      {
        return dK;
      }
      set
      {
        dK = value;
      }
    }
  }
}
