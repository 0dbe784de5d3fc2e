/*
 * Keeps coordinates as packed 8-byte doubles in a byte array, starting at a byte offset, two or
 * three per coordinate. A coordList either copies given doubles into a new array or wraps an
 * existing one without copying. internalPoint objects are index views that write into that shared
 * array in place. The list acts as a point by forwarding X, Y and Z to its index-0 view, and
 * coords2storage returns a standalone copy, converting between 2D and 3D.
 */
using System;

namespace XGL
{
	public interface IPoint
	{ 
		double X { get;}
		double Y { get;}
		double Z { get;}
	}

	public partial class internalPoint : IPoint
	{
		/// <summary>
		/// Slot of an ordinate within one coordinate; times numberSize it gives the byte offset
		/// inside that coordinate.
		/// </summary>
		private enum coordOrder
		{
			x = 0,
			y = 1,
			z = 2
		}
		private coordList parent;
		private int index;

		internal internalPoint(coordList oParent, int Index)
		{
			parent = oParent;
			index = Index;
		}

		public double X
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

		public double Y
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

		public double Z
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
			// A 2D coordinate has no Z slot, so writing one would land on the next coordinate's X.
			if (parent.dimension == coordList.dimensions.dim2D && order == coordOrder.z)
				throw new ArgumentException("cannot update 2d coord list with 3d point", "order");

			fixed (byte* pByte2Array = &parent.coords[parent.beginOfCoords])
			{
				// Byte address is beginOfCoords + index * coordSize + order * 8; e.g. offset 16,
				// 3D, index 1, Y gives 16 + 24 + 8 = 48.
				double* pDouble2Array = (double*)(pByte2Array + index * parent.coordSize + (int)order * coordList.numberSize);
				*pDouble2Array = value;
			}
		}
	}

	public interface ICoordList
	{
		void moveTo(int lPosition);
	}

	public class coordList : IPoint
	{
		// -------------------------------------------------------
		//  Properties &  members
		// -------------------------------------------------------
		public const int numberSize = 8;
		public enum dimensions
		{
			dim2D = 2,
			dim3D = 3
		}
		private bool bIsEmpty;

		public int coordSize;
		private internalPoint currentPoint;

		public dimensions dimension;

		public byte[] coords;
		/// <summary>
		/// Byte offset of the first coordinate in coords; 0 for lists built from doubles.
		/// </summary>
		public int beginOfCoords;
		public long numCoords;

		// -------------------------------------------------------
		//  Constructors &  creators
		// -------------------------------------------------------
		public coordList()
		{
			// Leaves coords and currentPoint null, so X, Y and Z throw NullReferenceException on
			// this list.
			bIsEmpty = true;
		}

		public coordList(dimensions Dimension, params double[] dCoords)
		{
			int lNumCoords;
			int lSize = dCoords.Length * numberSize;
			// Integer division: e.g. seven doubles in 3D give two coordinates, and the seventh
			// stays in the buffer uncounted.
			lNumCoords = dCoords.Length / (int)Dimension;

			byte[] buffer = new byte[lSize];
			// BlockCopy counts bytes, hence lSize rather than the number of doubles.
			Buffer.BlockCopy(dCoords, 0, buffer, 0, lSize);
			coords = buffer;
			dimension = Dimension;
			numCoords = lNumCoords;
			coordSize = numberSize * (int)dimension;
			// Index-0 view that backs the list's own X, Y and Z.
			currentPoint = new internalPoint(this, 0);
			bIsEmpty = false;
		}

		public coordList(ref byte[] vData, int BeginOfCoords, long NumCoords, dimensions Dimension)
		{
			// Keeps the caller's array without copying, so both see later writes.
			coords = vData;
			beginOfCoords = BeginOfCoords;
			dimension = Dimension;
			numCoords = NumCoords;
			coordSize = numberSize * (int)dimension;
			currentPoint = new internalPoint(this, 0);
			bIsEmpty = false;
		}

		// -------------------------------------------------------
		// behave as an IPoint
		// -------------------------------------------------------
		public double X
		{
			get
			{
				return currentPoint.X;
			}
			set
			{
				currentPoint.X = value;
			}
		}

		public double Y
		{
			get
			{
				return currentPoint.Y;
			}
			set
			{
				currentPoint.Y = value;
			}
		}

		public double Z
		{
			get
			{
				return currentPoint.Z;
			}
			set
			{
				currentPoint.Z = value;
			}
		}

		// -------------------------------------------------------
		//  coordList specific services
		// -------------------------------------------------------
		public bool isEmpty
		{
			get
			{
				return bIsEmpty;
			}
		}
		/// <summary>
		/// Returns the coordinates alone, from beginOfCoords on, as the conversions do; a list read
		/// from a blob shares that blob's array with what lies around it.
		/// </summary>
		public byte[] coords2storage(dimensions destDimension)
		{
			if (destDimension != dimension)
			{
				if (destDimension == dimensions.dim3D)
					return Convert_2Dto3D(0);
				return Convert_3Dto2D();
			}
			byte[] vRet = new byte[numCoords * coordSize];
			Buffer.BlockCopy(coords, beginOfCoords, vRet, 0, vRet.Length);
			return vRet;
		}

		// -------------------------------------------------------
		//  List like behavior (array)
		// -------------------------------------------------------

		public internalPoint this[int index]
		{
			get
			{
				return getCoord(index);
			}
		}

		// -------------------------------------------------------
		//  list internal
		// -------------------------------------------------------

		private internalPoint getCoord(int index)
		{
			internalPoint pt = new internalPoint(this, index);
			return pt;
		}

		private unsafe byte[] Convert_3Dto2D()
		{
			int x;
			int lSeqSize = 2 * numberSize;
			// The result is numCoords * 16 bytes; with zero coordinates, fixing an element of an
			// empty array throws IndexOutOfRangeException.
			byte[] vRet = new byte[numCoords * lSeqSize - 1 + 1];
			fixed (byte* vOldData = &this.coords[this.beginOfCoords])
			{
				fixed (byte* vRetData = &vRet[0])
				{
					x = 0;

				double* vOldx = (double*) vOldData;
				double* vRetx = (double*) vRetData;
					while (x++ < numCoords)
					{
						*(vRetx++) = *(vOldx++);
						*(vRetx++) = *(vOldx++);
						// Skips the source Z, e.g. (1,2,3,4,5,6) becomes (1,2,4,5).
						vOldx++;
					}
				}
			}
			return vRet;
		}

		private unsafe byte[] Convert_2Dto3D(double Z)
		{

            int lSeqSize = 3 * numberSize;

			byte[] vRet = new byte[numCoords * lSeqSize - 1 + 1];

			fixed (byte* vOldData = &this.coords[this.beginOfCoords])
			{
				fixed (byte* vRetData = &vRet[0])
				{

					int i = 0;
				double* vOldx = (double*) vOldData;
				double* vRetx = (double*) vRetData;
					// Each pass copies X and Y and appends the given Z, e.g. (1,2,4,5) with Z 0
					// becomes (1,2,0,4,5,0).
					while (i++ < numCoords)
					{
						*(vRetx++) = *(vOldx++);
						*(vRetx++) = *(vOldx++);
						*(vRetx++) = Z;
					}
				}
			}
			return vRet;
		}

	}
}
