/*
 * A three-component vector (I, J, K), with NormalVector as the normal Arc uses; the values come
 * from arguments or are read from a byte buffer.
 */
namespace Tordaria.Gis.Geometry.Support
{
	public class Vector : IVector
	{
		protected double dI;
		protected double dJ;
		protected double dK;

		public Vector()
		{
		}

		public Vector(double I,double J,double K)
		{
			dI=I;
			dJ=J;
			dK=K;
		}

		/// <summary>
		/// Reads three consecutive doubles starting at byte offset BeginOfCoords in the machine's
		/// native byte order, so the array must hold 24 bytes from that offset.
		/// </summary>
		public unsafe Vector(ref byte[] vData, int BeginOfCoords)
		{
			fixed (byte* p = &vData[BeginOfCoords])
			{
				double* _p=(double*)p;
				dI = *_p++;
				dJ = *_p++;
				dK = *_p;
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
				dI=value;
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
				dJ=value;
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
				dK=value;
			}
		}

		public override string ToString()
		{
			
			// Formats the components with the current culture after the type name.
			return base.ToString()+"{"+dI+";"+dJ+";"+dK+"}";
		}
	}

    /// <summary>
    /// Curve normal vector
    /// </summary>
	public class NormalVector:Vector
	{
		internal NormalVector(){}

		public NormalVector(double I,double J,double K)
		{
			dI=I;
			dJ=J;
			dK=K;
		}
		
		/// <summary>
		/// unsafe constructor
		/// </summary>
		/// <param name="vData">Pointer to the coordinate values</param>
		public unsafe NormalVector(ref byte[] vData,int BeginOfCoords):base(ref vData,BeginOfCoords)
		{
		}
	}
}
