using System;
using System.IO;

namespace XGL
{
	public partial class PathRing
	{
		/// <summary>
		/// Writes what ImportFromINGRB(byte[]) reads: the component count, then each component's
		/// type byte and its own native blob.
		/// </summary>
		public override byte[] ExportToINGRB()
		{
			MemoryStream oOMStream = new MemoryStream(4);
			BinaryWriter mBWriter = new BinaryWriter(oOMStream);

			oOMStream.Position = 0;
			mBWriter.Write(lTotalNumGeoms);
			int i;
			for(i=0;i<lTotalNumGeoms;++i)
			{
				if(oLinears[i] is Arc)
					mBWriter.Write((byte)INGR_ARC_GEOMETRY_SHORT);
				else
					mBWriter.Write((byte)INGR_POLYLINE_GEOMETRY_SHORT);
				mBWriter.Write(oLinears[i].ExportToINGRB());
			}
			return oOMStream.ToArray();
		}
	}
}
