using System;

namespace XGL
{
	public partial class OrientedPoint
	{
		/// <summary>
		/// Writes the native oriented point (GUID, X, Y, Z, normal) that ImportFromINGRB reads,
		/// 64 bytes.
		/// </summary>
		public override byte[] ExportToINGRB()
		{
			if(oIMStream.Length != INGR_POINT_BLOB_SIZE)
				oIMStream.SetLength(INGR_POINT_BLOB_SIZE);
			base.oIMStream.Position = 0;
			gGeomGUID = new Guid(INGR_ORIENTED_POINT_GEOMETRY_GUID);
			mBWriter.Write(gGeomGUID.ToByteArray());
			mBWriter.Write(BPoint.X);
			mBWriter.Write(BPoint.Y);
			mBWriter.Write(BPoint.Z);
			mBWriter.Write(normal_X);
			mBWriter.Write(normal_Y);
			mBWriter.Write(normal_Z);
			return oIMStream.GetBuffer();
		}
	}
}
