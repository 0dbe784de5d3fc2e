using System;

namespace XGL
{
	public partial class internalPoint
	{
		/// <summary>
		/// Reads straight from the parent's shared byte array; the Z of a 2D list reads as 0.
		/// </summary>
		private unsafe double get_Ordinate(coordOrder order)
		{
			if (parent.dimension == coordList.dimensions.dim2D && order == coordOrder.z)
				return 0;

			fixed (byte* pByte2Array = &parent.coords[parent.beginOfCoords])
			{
				double* pDouble2Array = (double*)(pByte2Array + index * parent.coordSize + (int)order * coordList.numberSize);
				return *pDouble2Array;
			}
		}
	}
}
