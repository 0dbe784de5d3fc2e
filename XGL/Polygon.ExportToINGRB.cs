using System;
using System.IO;

namespace XGL
{
	public partial class Polygon
	{
		/// <summary>
		/// Writes what ImportFromINGRB reads: one ring as its type byte then the ring's blob; with
		/// holes a boundary: type byte, ring count, exterior ring, 20 bytes the reader skips, hole
		/// count and the holes.
		/// </summary>
		public override byte[] ExportToINGRB()
		{
			MemoryStream oOMStream = new MemoryStream(1);
			BinaryWriter mBWriter = new BinaryWriter(oOMStream);
			oOMStream.Position = 0;
			if(lTotalNumGeoms == 1)
			{
				if(oRing[0] is PathRing)
					mBWriter.Write((byte)INGR_COMPOSITE_POLYGON_GEOMETRY_SHORT);
				else
					mBWriter.Write((byte)INGR_POLYGON_GEOMETRY_SHORT);
				mBWriter.Write(oRing[0].ExportToINGRB());
				return oOMStream.ToArray();
			}
			mBWriter.Write((byte)INGR_BOUNDARY_GEOMETRY_SHORT);
			mBWriter.Write(lTotalNumGeoms);
			mBWriter.Write(oRing[0].ExportToINGRB());
			mBWriter.Write(new byte[20]);
			mBWriter.Write(lTotalNumGeoms - 1);
			int i;
			for(i=1;i<lTotalNumGeoms;++i)
			{
				mBWriter.Write(oRing[i].ExportToINGRB());
			}
			return oOMStream.ToArray();
		}
	}
}
