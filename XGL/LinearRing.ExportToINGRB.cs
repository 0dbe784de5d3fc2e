using System;
using System.IO;

namespace XGL
{
	public partial class LinearRing
	{
		/// <summary>
		/// Writes the native ring that ImportFromINGRB reads: GUID, point count, then X,Y,Z per
		/// point; 2D points get DEFAULT_Z.
		/// </summary>
		public override byte[] ExportToINGRB()
		{
			int lBlobSize;
			lBlobSize = 16 + 4 + (PPoints.Length * 24);
			MemoryStream oOMStream = new MemoryStream(lBlobSize);
			BinaryWriter mBWriter = new BinaryWriter(oOMStream);

			oOMStream.Position = 0;
			gGeomGUID = new Guid(INGR_POLYGON_GEOMETRY_GUID);
			mBWriter.Write(gGeomGUID.ToByteArray());
			mBWriter.Write(PPoints.Length);
			mBWriter.Write(PPoints.Buffer3D(DEFAULT_Z));
			return oOMStream.GetBuffer();
		}
	}
}
